// Stand-in for UnityEngine.SceneManagement: the host registers the scene table (index, name and a
// builder that creates the scene's objects). LoadScene builds the new scene at the frame's end;
// LoadSceneAsync reports progress over a few frames, holds at 0.9 while activation is not allowed,
// then builds it. A single load first destroys the objects not kept by DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single is defined, while Unity's LoadSceneMode also has Additive, so every load here
    /// first unloads the current scene's objects.
    /// </summary>
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal string m_Name;

        public string name => m_Name;
    }

    public static class SceneManager
    {
        class Entry
        {
            public int Index;
            public string Name;
            public Action Build;
        }

        class Load
        {
            public Entry Scene;
            public LoadSceneMode Mode;
            public AsyncOperation Op;
        }

        static readonly List<Entry> s_Table = new List<Entry>();
        static readonly List<Load> s_Pending = new List<Load>();
        static Scene s_Active = new Scene();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager()
        {
            EngineLoop.OnReset += () => { s_Pending.Clear(); s_Active = new Scene(); sceneLoaded = null; };
        }

        /// <summary>The host's scene table: what each build index holds.</summary>
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            s_Table.RemoveAll(e => e.Index == buildIndex);
            s_Table.Add(new Entry { Index = buildIndex, Name = name, Build = build });
        }

        public static Scene GetActiveScene() => s_Active;

        /// <summary>
        /// Both Find overloads throw for a build index or name that is not in the table, so
        /// LoadScene and LoadSceneAsync throw at the call; Unity logs an error for a scene that is
        /// not in the build settings instead of throwing.
        /// </summary>
        static Entry Find(int index) => s_Table.FirstOrDefault(e => e.Index == index)
            ?? throw new ArgumentException("Scene with build index " + index + " is not in the build settings.");

        static Entry Find(string name) => s_Table.FirstOrDefault(e => e.Name == name)
            ?? throw new ArgumentException("Scene '" + name + "' is not in the build settings.");

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => s_Pending.Add(new Load { Scene = Find(sceneBuildIndex), Mode = mode });
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => s_Pending.Add(new Load { Scene = Find(sceneName), Mode = mode });

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => Queue(Find(sceneBuildIndex), mode);

        static AsyncOperation Queue(Entry scene, LoadSceneMode mode)
        {
            Load load = new Load { Scene = scene, Mode = mode, Op = new AsyncOperation() };
            s_Pending.Add(load);
            return load.Op;
        }

        /// <summary>Called by the frame loop at the end of each frame.</summary>
        internal static void EndOfFrame()
        {
            foreach (Load load in s_Pending.ToArray())
            {
                if (!s_Pending.Contains(load)) continue;
                if (load.Op != null)
                {
                    load.Op.progress = Mathf.Min(0.9f, load.Op.progress + 0.3f);
                    if (load.Op.progress < 0.9f || !load.Op.allowSceneActivation) continue;
                }
                s_Pending.Remove(load);
                Activate(load);
            }
        }

        static void Activate(Load load)
        {
            if (load.Mode == LoadSceneMode.Single)
                EngineLoop.UnloadScene();
            s_Active = new Scene { m_Name = load.Scene.Name };
            EngineLoop.Deferred(load.Scene.Build);
            load.Op?.Complete();
            if (sceneLoaded == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
            {
                try { handler(s_Active, load.Mode); }
                catch (Exception e) { EngineLoop.Report(e); }
            }
        }
    }
}
