// The "opening" scene (build index 0): OpeningController with the captions' bubble, the chair and the USA ball that Opening animates.
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static void BuildOpening()
        {
            var oc = Add<OpeningController>("OpeningController", null);
            oc.nextScene = "menu";
            oc.mainCamera = MainCamera(new Vector3(0, 4, -12), Quaternion.identity);
            oc.soundLibrary = new OpeningController.SoundLibrary { music = Sound("opening"), spotlight = Sound("spotlight"), chairSpin = Sound("chair_spin"), chatBubble = Sound("chat_bubble") };
            var anim = Add<Animation>("Stage", null);
            anim.playAutomatically = false;
            anim.clip = new AnimationClip { name = "opening", length = 8f };
            oc.chair = Node("Chair", anim.transform).transform;
            oc.usa = StageBall("USABall", oc.chair, Resources.Load<CountryData>("country_out/united_state_america"));
            var op = anim.gameObject.AddComponent<Opening>();
            op.animation = anim;
            op.forceName = oc.usa.gameObject;
            oc.speakRoot = UI<Image>("SpeakRoot", UI<Canvas>("Canvas", null).transform).gameObject;
            oc.speakText = Caption("SpeakText", oc.speakRoot.transform, "");
        }
    }
}
