// Stand-in for Unity's UnityEngine.SceneManagement.Scene and LoadSceneMode (not the real engine): a handle on a
// scene that SceneManager loaded.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal readonly int handle;

        internal Scene(int handle)
        {
            this.handle = handle;
        }

        public string name
        {
            get { return SceneManager.HostSceneName(handle); }
        }

        public bool isLoaded
        {
            get { return SceneManager.HostSceneLoaded(handle); }
        }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }
}
