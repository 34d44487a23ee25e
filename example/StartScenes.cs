// Host code: the "Wait" and "Intro" scenes, built as the scenes hold them.
using System.Collections;
using UnityEngine;
using UnityEngine.Video;

namespace Example {
    public static class StartScenes {
        public static void register() {
            EngineHost.registerScene("Wait", () => {
                Build.mainCamera().gameObject.AddComponent<ChangeGraphicsSettings>();
                var screen = Build.obj("WaitScreen", null, typeof(VideoPlayer));
                screen.AddComponent<WaitScreen>();
                screen.AddComponent<VideoClipPlayback>();
            });
            EngineHost.registerScene("Intro", () => {
                Build.mainCamera();
                Build.obj("Intro", null, typeof(ChangeScene), typeof(IntroTimeline));
            });
        }
    }

    /// Host side of the wait screen's video: the clip ends after a few frames.
    public class VideoClipPlayback : MonoBehaviour {
        public int frames = 5;
        int played;
        void Update() {
            if (++played == frames) EngineHost.endVideo(GetComponent<VideoPlayer>());
        }
    }

    /// Host side of the intro's timeline: after its length it goes on to the level select.
    public class IntroTimeline : MonoBehaviour {
        public float length = 3;
        IEnumerator Start() {
            yield return new WaitForSeconds(length);
            GetComponent<ChangeScene>().goToLevelSelect(true);
        }
    }
}
