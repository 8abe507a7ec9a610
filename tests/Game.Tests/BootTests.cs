/*
 * Boot-scene tests: after Boot, the OK button fades into the TitleMenu scene while the managers
 * survive the change, and the Exit button quits.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BootTests : EngineTest
    {
        [Fact]
        public void OkFadesIntoTheTitleKeepingTheManagers()
        {
            Boot();
            GameObject title = null;
            Host.RegisterScene("TitleMenu", () => title = new GameObject("TitleRoot"));
            var sceneManager = Find<SceneManager>();
            var first = Find<Scene.First>();

            // Starts the fade to TitleMenu; the Result request right after it must be ignored, as
            // the scene names checked below show.
            first.OnOKButton();
            // A second change asked for during the fade is ignored.
            sceneManager.FadeChangeScene("Result", 0.2f);
            Step(5);
            // Five steps into the fade the scene has not changed and the First object still
            // exists.
            Assert.Equal("First", Host.activeScene);
            Assert.True(first);

            StepUntilScene("TitleMenu");
            Step(30);
            Assert.Equal("TitleMenu", Host.activeScene);
            Assert.Equal("TitleMenu", sceneManager.nowSceneName);
            // The First object is gone with its scene while the scene manager, sound player and
            // time manager remain.
            Assert.False(first);
            Assert.True(sceneManager);
            Assert.True(Find<SoundPlayer>());
            Assert.True(Find<Manager.TimeManager>());
            Assert.True(title);
        }

        [Fact]
        public void ExitQuitsTheGame()
        {
            Boot();
            Find<Scene.First>().OnExitButton();
            Step();
            Assert.True(Host.hasQuit);
        }
    }
}
