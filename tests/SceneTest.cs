using System.Linq;
using UnityEngine;
using Xunit;
using RALNEVAN.Basics;
using RALNEVAN.OneClickWeaponCreator;

// The engine stand-in keeps its scene in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Each test starts from an empty scene, as after loading one.</summary>
    public abstract class SceneTest
    {
        protected SceneTest()
        {
            EngineHost.Reset();
            GenericSceneConfiguration.PAUSE_MODE = false;
            GenericSceneConfiguration.DIFFICULTY_MODE = GenericSceneConfiguration.Difficulty.easy;
            BasicCounters.NUM_KILLED_ENEMIES_PER_SCENE = 0;
        }

        /// <summary>Holds a button for one frame, then releases it for one.</summary>
        protected static void Press(string button)
        {
            Input.SetButton(button, true);
            EngineHost.Frame();
            Input.SetButton(button, false);
            EngineHost.Frame();
        }

        protected static Transform Part(Component root, string name)
        {
            return BasicFunctions.GetTransformInChildsByName(root.transform, name);
        }

        protected static string[] Children(string container)
        {
            GameObject g = GameObject.Find(container);
            return g == null ? new string[0] : g.transform.Cast<Transform>().Select(t => t.name).ToArray();
        }

        protected static string Message()
        {
            return MainHUD.Singleton.messageText.text;
        }
    }

    /// <summary>Counts the collisions its object takes part in.</summary>
    public class ContactCounter : MonoBehaviour
    {
        public int contacts;

        void OnCollisionEnter(Collision col)
        {
            contacts++;
        }
    }
}
