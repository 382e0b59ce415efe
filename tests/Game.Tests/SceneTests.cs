// Each scene builds through the Player's builder and runs without a script error.
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SceneTests
    {
        [Theory]
        [InlineData("opening")]
        [InlineData("menu")]
        [InlineData("main")]
        [InlineData("gameover")]
        public void SceneBuildsAndRuns(string scene)
        {
            World.Boot(scene);
            World.Run(3f);
            Assert.Empty(Engine.errors);
            Assert.Equal(scene, World.ActiveScene);
        }
    }
}
