// The stand-in engine behaviour that the scripts' jobs rest on (issue 2): kept to the few cases the jobs need.
using System.Collections;
using DG.Tweening;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EngineTests
    {
        class Waiter : MonoBehaviour
        {
            public float resumedAt = -1f;
            public GameObject inner;
            IEnumerator Start() { yield return new WaitForSeconds(1f); resumedAt = Time.time; }
        }

        [Fact]
        public void CoroutineWithWaitForSecondsResumesAfterThatGameTime()
        {
            World.Fresh();
            var w = new GameObject("w").AddComponent<Waiter>();
            World.Run(0.9f);
            Assert.Equal(-1f, w.resumedAt);
            World.Run(0.2f);
            Assert.InRange(w.resumedAt, 1f, 1.04f);
        }

        [Fact]
        public void InstantiateRemapsReferencesInsideTheTreeAndDestroyedObjectsAreNullNextFrame()
        {
            World.Fresh();
            var root = new GameObject("root");
            var child = new GameObject("child");
            child.transform.SetParent(root.transform);
            var w = root.AddComponent<Waiter>();
            w.inner = child;
            Waiter copy = Object.Instantiate(w);
            Assert.NotSame(w, copy);
            Assert.Same(copy.transform.GetChild(0).gameObject, copy.inner);
            Object.Destroy(copy.gameObject);
            Assert.True(copy.gameObject != null);
            Engine.Step();
            Assert.True(copy.gameObject == null);
            Assert.True(w.inner != null);
        }

        [Fact]
        public void ScreenCentreRayHitsSphereColliderOnObjectsLayer()
        {
            World.Fresh();
            Camera cam = Player.Scenes.MainCamera(new Vector3(0, 0, -10), Quaternion.identity);
            var ball = new GameObject("ball");
            ball.layer = LayerMask.NameToLayer("Objects");
            ball.AddComponent<SphereCollider>().radius = 1f;
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f));
            RaycastHit hit;
            Assert.True(Physics.Raycast(ray, out hit, 100f, 1 << LayerMask.NameToLayer("Objects")));
            Assert.Same(ball.transform, hit.transform);
            Assert.Equal(-1f, hit.point.z, 3);
            Assert.False(Physics.Raycast(ray, out hit, 100f, 1 << LayerMask.NameToLayer("BG")));
        }

        [Fact]
        public void TweenOnCompleteFiresWhenItEnds()
        {
            World.Fresh();
            var go = new GameObject("t");
            bool done = false;
            go.transform.DOMove(new Vector3(3, 0, 0), 1f).OnComplete(() => done = true);
            World.Run(0.5f);
            Assert.False(done);
            World.Run(0.6f);
            Assert.True(done);
            Assert.Equal(3f, go.transform.position.x, 3);
        }
    }
}
