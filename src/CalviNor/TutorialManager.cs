using UnityEngine;
using SimpleJSON;

namespace CalviNor
{
    /// <summary>
    /// Runs a tutorial: its file (a TextAsset under Resources) names the entry prefab that shows the
    /// steps ("entry") and lists the steps ("steps"); each step shows through the entry, and the
    /// entry's Hide moves on to the next. After the last step the tutorial state ends,
    /// OnTutorialDidFinish is raised and, for a tutorial the game waits for ("startGame": true, the
    /// first-run and reset tutorials), the game starts.
    /// </summary>
    public class TutorialManager : Singleton<TutorialManager>
    {
        private const string KEY_ENTRY = "entry";
        private const string KEY_STEPS = "steps";
        private const string KEY_COMMAND = "command";
        private const string KEY_START_GAME = "startGame";

        public static event System.Action<TutorialEntry> OnTutorialDidFinish;

        /// <summary>
        /// The canvas the tutorial entries (and their guide objects) are shown on.
        /// </summary>
        public Transform TargetCanvasTransform;

        private int currentTutorialIndex;
        private JSONArray steps;
        private TutorialEntry entry;
        private bool startGameOnFinish;

        public int CurrentTutorialIndex
        {
            get { return currentTutorialIndex; }
        }

        public void StartTutorial(string path, int index)
        {
            TextAsset file = Resources.Load<TextAsset>(path);
            JSONNode tutorial = JSON.Parse(file.text);
            steps = tutorial[KEY_STEPS].AsArray;
            startGameOnFinish = tutorial[KEY_START_GAME].AsBool;
            Debug.Log("Tutorial " + path + ": " + steps.Count + " steps");

            GameSave.IsTutorialStarted = true;

            if (entry != null)
                Destroy(entry.gameObject);
            GameObject prefab = Resources.Load<GameObject>(tutorial[KEY_ENTRY]);
            GameObject entryObject = Instantiate(prefab, TargetCanvasTransform, false) as GameObject;
            entryObject.name = prefab.name;
            entry = entryObject.GetComponent<TutorialEntry>();

            ShowStep(index);
        }

        private void ShowStep(int index)
        {
            currentTutorialIndex = index;
            JSONNode step = steps[index];
            entry.TutorialData = step;
            Debug.Log("Tutorial step " + index);
            entry.Show();

            // A step may name a method of its entry to run once it shows.
            string command = step[KEY_COMMAND];
            if (!string.IsNullOrEmpty(command))
                entry.SendMessage(command);
        }

        /// <summary>
        /// Called by the entry once the current step has hidden.
        /// </summary>
        public void NextStep()
        {
            if (currentTutorialIndex + 1 < steps.Count)
            {
                ShowStep(currentTutorialIndex + 1);
            }
            else
            {
                FinishTutorial();
            }
        }

        private void FinishTutorial()
        {
            Debug.Log("Tutorial finished");
            TutorialEntry finishedEntry = entry;
            entry = null;
            GameSave.IsTutorial = false;
            Destroy(finishedEntry.gameObject);

            if (OnTutorialDidFinish != null)
                OnTutorialDidFinish(finishedEntry);

            if (startGameOnFinish)
                GameStartController.Instance.StartGame();
        }
    }
}
