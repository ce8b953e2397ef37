using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fishing.Tests
{
    /// <summary>
    /// Starts the example's scenes from an empty world, as the program does, and plays them.
    /// </summary>
    public static class Play
    {
        /// <summary>
        /// Saved data goes in before the start; the perfect bar's A/B group is off unless set. The
        /// flags are the host's --cm and --editor.
        /// </summary>
        public static void Start(Action saved = null, bool cm = false, bool editor = false)
        {
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt("ABTest_Perfect", 0);
            saved?.Invoke();
            UnityEngine.Random.InitState(7);
            GameManager.NoAdVersion = false;
            Scenes.CMVersion = cm;
            Application.isEditor = editor;
            Scenes.Register();
            SceneManager.LoadScene(0);
            Program.Wait(0.1f);
        }

        /// <summary>
        /// A time as DataManager saves it.
        /// </summary>
        public static string MinutesAgo(int minutes)
        {
            return JsonUtility.ToJson(new DataManager.SerializedDateTime(DateTime.UtcNow.AddMinutes(-minutes)));
        }

        public static PlayerController Player
        {
            get { return PlayerController.Instance; }
        }

        public static T[] All<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectsOfType<T>();
        }

        public static T Get<T>(string name)
        {
            return Program.Find(name).GetComponent<T>();
        }

        public static void Until(Func<bool> condition, float seconds = 30)
        {
            for (int i = 0; i < seconds * 60 && !condition(); i++)
                Engine.Frame(1 / 60f);
            Assert.True(condition());
        }

        /// <summary>
        /// Dives and puts count fish on the hook once it fishes; they are hooked up to the line's
        /// strength.
        /// </summary>
        public static Fish[] Dive(int count)
        {
            Program.Tap();
            Until(() => Player.state == PlayerController.PlayerState.Fishing);
            Fish[] fish = All<Fish>().Where(f => !f.Hooked).Take(count).ToArray();
            foreach (Fish f in fish)
                f.GetComponent<Rigidbody2D>().position = Player.transform.position;
            Program.Wait(0.1f);
            return fish.Where(f => f.Hooked).ToArray();
        }

        /// <summary>
        /// Waits for the collect buttons and clicks one; back on the boat after.
        /// </summary>
        public static void Collect(string button = "Collect")
        {
            Until(() => Get<CanvasGroup>("CollectButtons").interactable);
            Program.Click(button);
            Until(() => Player.state == PlayerController.PlayerState.None);
        }

        /// <summary>
        /// What the stand-ins and the game print while the action runs.
        /// </summary>
        public static string Output(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }
    }
}
