// The "gameover" scene: GameOverController, the four endings with what their scripts read, and the result panel.
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static void BuildGameOver()
        {
            var gc = Add<GameOverController>("GameOverController", null);
            gc.soundLibrary = new GameOverController.SoundLibrary { talk = Sound("talk"), music = Sound("gameover") };
            Transform canvas = UI<Canvas>("Canvas", null).transform;
            var rp = gc.resultPanel = new GameOverController.ResultPanel();
            Transform r = (rp.root = UI<Image>("ResultPanel", canvas).gameObject).transform;
            rp.score = Caption("Score", r, "0");
            rp.timer = Caption("Timer", r, "0sec");
            rp.solved = Caption("Solved", r, "0");
            rp.coin = Caption("Coin", r, "0");
            rp.extraCoin = Caption("ExtraCoin", r, "+{0} for playing, +{1} for the score");
            (rp.movieButton = UI<Button>("MovieButton", r)).onClick.AddListener(gc.onMovieButtonTap);
            UI<Button>("BackButton", r).onClick.AddListener(gc.onBackButtonTap);

            // The active ending is the one played when no gameover type is set.
            var v = gc.gameOverVault = Ending<VaultEnding>("VaultEnding", "vault", false);
            Transform t = v.transform;
            v.camera = Add<Camera>("VaultCamera", t);
            v.textField = Caption("VaultText", UI<Canvas>("VaultCanvas", t).transform, "");
            v.player = StageBall("VaultPlayer", t, null);
            v.cameraPos1 = new Vector3(0, 6, -24);
            v.cameraPos2 = new Vector3(0, 4, -12);
            v.door = Node("VaultDoor", t, typeof(MeshFilter), typeof(MeshRenderer)).transform;
            v.door.position = new Vector3(0, 4, 4);
            v.door.GetComponent<MeshFilter>().sharedMesh = new Mesh { name = "door", bounds = new Bounds(Vector3.zero, new Vector3(8, 8, 1)) };
            v.doorStartX = -10;

            var s = gc.gameOverSanction = Ending<SanctionEnding>("SanctionEnding", "sanction", false);
            t = s.transform;
            s.camera1 = Add<Camera>("SanctionCamera1", t);
            s.camera2 = Add<Camera>("SanctionCamera2", t);
            Transform c = UI<Canvas>("SanctionCanvas", t).transform;
            s.textBubble1 = Bubble("SanctionBubble1", c);
            s.textBubble2 = Bubble("SanctionBubble2", c);
            s.player = StageBall("SanctionPlayer", t, null);

            var b = gc.gameOverBurn = Ending<BurnEnding>("BurnEnding", "burn", true);
            t = b.transform;
            c = UI<Canvas>("BurnCanvas", t).transform;
            b.fade = UI<Image>("Fade", c);
            b.textBubble1 = Bubble("BurnBubble1", c);
            b.textBubble2 = Bubble("BurnBubble2", c);
            b.player = StageBall("BurnPlayer", t, null);
            b.knotMaterial = Resources.Load<Material>("Material/Knot");

            var o = gc.gameOverObesity = Ending<ObesityEnding>("ObesityEnding", "obesity", false);
            t = o.transform;
            o.countryAvatar = StageBall("ObesityAvatar", t, null);
            o.camera1 = Add<Camera>("ObesityCamera1", t);
            c = (o.canvas1 = UI<Canvas>("ObesityCanvas1", t)).transform;
            o.text1BubbleUS = Bubble("BubbleUS", c);
            o.text1BubbleSwiss = Bubble("BubbleSwiss1", c);
            o.text1BubbleAvatar = Bubble("BubbleAvatar1", c);
            o.camera2 = Add<Camera>("ObesityCamera2", t);
            c = (o.canvas2 = UI<Canvas>("ObesityCanvas2", t)).transform;
            o.text2BubbleSwiss = Bubble("BubbleSwiss2", c);
            o.text2BubbleAvatar = Bubble("BubbleAvatar2", c);
            o.black = UI<Image>("Black", c).gameObject;
            o.faceSad = Resources.Load<Texture2D>("eyes/sad");
            o.faceWorry = Resources.Load<Texture2D>("eyes/worry");
            var heart = Add<MeshRenderer>("HeartBeat", t);
            heart.sharedMaterial = Resources.Load<Material>("Material/HeartBeat");
            o.heartBeat = new Renderer[] { heart };
        }

        static T Ending<T>(string name, string scriptKey, bool active) where T : EndingBase
        {
            var e = Add<T>(name, null);
            e.scriptKey = scriptKey;
            e.gameObject.SetActive(active);
            return e;
        }

        static AudioClip Sound(string name) { return Resources.Load<AudioClip>("sound/" + name); }

        static Text Caption(string name, Transform parent, string text)
        {
            var t = UI<Text>(name, parent);
            t.text = text;
            return t;
        }

        /// <summary>A speech bubble: an image with its text as a child.</summary>
        static GameObject Bubble(string name, Transform parent)
        {
            GameObject go = UI<Image>(name, parent).gameObject;
            Caption("Text", go.transform, "");
            return go;
        }

        /// <summary>A cut-scene country ball: CountryBallBackground idling on a flag-material body.</summary>
        static CountryBallBackground StageBall(string name, Transform parent, CountryData country)
        {
            var ball = Node(name, parent, typeof(Animation)).AddComponent<CountryBallBackground>();
            ball.renderer = Add<SkinnedMeshRenderer>("body", ball.transform);
            ball.renderer.sharedMesh = Resources.Load<Mesh>("Mesh/ball");
            ball.renderer.sharedMaterials = new[] { Resources.Load<Material>("Material/CountryBall") };
            ball.idleAnimations = new[] { Resources.Load<AnimationClip>("Animations/ball_idle1"), Resources.Load<AnimationClip>("Animations/ball_idle2") };
            ball.country = country;
            return ball;
        }
    }
}
