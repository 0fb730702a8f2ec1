using System.Collections.Generic;
using UnityEngine;

namespace PGMusic
{
    /// <summary>
    /// Taps with the beat of the playing song. The beat is learned in calibration mode from
    /// NumberOfTapsForCalibration taps (their mean interval and the last tap); after that a tap
    /// within a quarter beat of the beat counts into Combo, any other tap breaks it. In pattern
    /// mode the intervals between beat taps are matched against DataCenter's patterns.
    /// </summary>
    public class TapWithBeat : MonoBehaviour
    {
        public static TapWithBeat instance
        {
            get { return SceneInstance<TapWithBeat>.Instance; }
        }

        public const int NumberOfTapsForCalibration = 8;

        // Before any calibration: 128 beats per minute.
        private static float beatLength = 0.46875f;

        /// <summary>
        /// A sixteenth note: a quarter of the learned beat.
        /// </summary>
        public static float NoteLength
        {
            get { return beatLength / 4; }
        }

        public delegate void TapWithPatternModeEvent(bool turnOn);
        public static event TapWithPatternModeEvent OnTapWithPatternModeChanged;

        /// <summary>
        /// Shown once the beat is learned.
        /// </summary>
        public GameObject IconCalibrated;
        public GameObject IconCalibratedFrame;

        /// <summary>
        /// Calibration taps still to make; counts down to 0.
        /// </summary>
        public int CalibrationCounter;

        private bool calibrationMode;
        private bool isCalibrated;
        private float beatStart;
        private List<float> calibrationTaps = new List<float>();

        private float lastBeatTap = -1;
        /// <summary>
        /// Intervals between the recent beat taps, in beats (a pattern step is one beat, four note
        /// lengths).
        /// </summary>
        private List<int> tapIntervals = new List<int>();

        private int combo;

        #region Properties
        public bool CalibrationMode
        {
            get { return calibrationMode; }
            set
            {
                calibrationMode = value;
                if (value)
                {
                    CalibrationCounter = NumberOfTapsForCalibration;
                    calibrationTaps.Clear();
                }
            }
        }

        public bool TapWithPatternMode
        {
            get { return GameSave.TapWithPatternMode; }
            set
            {
                if (GameSave.TapWithPatternMode == value)
                {
                    return;
                }
                GameSave.TapWithPatternMode = value;
                if (OnTapWithPatternModeChanged != null)
                {
                    OnTapWithPatternModeChanged(value);
                }
            }
        }

        /// <summary>
        /// Setting the combo sets the combo tap bonus, keeps the highest combo and readies the boss
        /// fight once the combo reaches its unlock count.
        /// </summary>
        public int Combo
        {
            get { return combo; }
            set
            {
                combo = value;
                DataCenter.Instance.ComboTapBonus = GetComboTapBonus(combo);
                if (combo > GameSave.MaxCombo)
                {
                    GameSave.MaxCombo = combo;
                }
                BossFightController bossFight = SceneInstance<BossFightController>.Instance;
                if (bossFight.IsBossFightUnlocked && !bossFight.IsBattleStarted && !bossFight.bossFightIsReady
                    && combo >= bossFight.ComboUnlockBossFight)
                {
                    bossFight.bossFightIsReady = true;
                    Debug.Log("[TapWithBeat] Boss fight ready at combo " + combo);
                }
                MenuController.Instance.UpdateBossFightReadyGroup();
            }
        }
        #endregion

        void Start()
        {
            IconCalibrated.SetActive(isCalibrated);
        }

        /// <summary>
        /// Each combo level reached (GameSetting.ComboBonusLevel1..5) adds one: combo 10 gives 2, 500 gives 6.
        /// </summary>
        static double GetComboTapBonus(int combo)
        {
            int[] levels = { GameSetting.ComboBonusLevel1, GameSetting.ComboBonusLevel2, GameSetting.ComboBonusLevel3,
                GameSetting.ComboBonusLevel4, GameSetting.ComboBonusLevel5 };
            double bonus = 1;
            for (int i = 0; i < levels.Length; i++)
            {
                if (combo >= levels[i])
                {
                    bonus++;
                }
            }
            return bonus;
        }

        #region Tap
        public void OnScreenClicked(float x, float y)
        {
            float now = Time.time;
            if (calibrationMode)
            {
                Calibrate(now);
                return;
            }
            if (!isCalibrated)
            {
                return;
            }

            bool onBeat = IsOnBeat(now);
            int tappedPatternID = -1;
            if (onBeat)
            {
                if (lastBeatTap >= 0)
                {
                    tapIntervals.Add(Mathf.RoundToInt((now - lastBeatTap) / beatLength));
                }
                lastBeatTap = now;
                Combo++;
                Debug.Log("[TapWithBeat] On the beat, combo " + combo);
                if (TapWithPatternMode)
                {
                    tappedPatternID = CheckPattern();
                }
            }
            else
            {
                Debug.Log("[TapWithBeat] Off the beat, combo " + combo + " broken");
                tapIntervals.Clear();
                lastBeatTap = -1;
                DataCenter.Instance.PatternTapBonus = 1;
                Combo = 0;
            }

            if (TapWithPatternMode)
            {
                TapWithPatternMarqueeController.Instance.AddSymbol(x, y, onBeat);
            }

            BossFightController bossFight = SceneInstance<BossFightController>.Instance;
            if (bossFight.IsBattleStarted)
            {
                if (onBeat)
                {
                    bossFight.TakeDamage(DataCenter.Instance.ComboTapBonus, tappedPatternID);
                }
                else
                {
                    // 5 s plus half a second per beat missed so far, as BossFightEffectController shows it.
                    bossFight.TotalMissBeat++;
                    bossFight.Timer -= 5 + bossFight.TotalMissBeat * 0.5f;
                    BossFightEffectController.Instance.OnTapMiss();
                }
            }
        }

        /// <summary>
        /// A tap within a quarter beat of a beat.
        /// </summary>
        bool IsOnBeat(float time)
        {
            float offset = Mathf.Repeat(time - beatStart, beatLength);
            return Mathf.Min(offset, beatLength - offset) <= NoteLength;
        }

        void Calibrate(float now)
        {
            calibrationTaps.Add(now);
            CalibrationCounter--;
            if (CalibrationCounter > 0)
            {
                return;
            }
            float length = (now - calibrationTaps[0]) / (calibrationTaps.Count - 1);
            if (length < 0.2f || length > 2f)
            {
                // Taps too fast or too slow for a beat: calibrate again.
                Debug.Log("[TapWithBeat] Calibration failed, beat " + length);
                CalibrationMode = true;
                return;
            }
            beatLength = length;
            beatStart = now;
            isCalibrated = true;
            calibrationMode = false;
            lastBeatTap = -1;
            tapIntervals.Clear();
            IconCalibrated.SetActive(true);
            Debug.Log("[TapWithBeat] Calibrated: beat " + beatLength.ToString("0.000") + " s");
        }

        /// <summary>
        /// The longest pattern whose notes the last beat taps' intervals are; it sets the pattern tap
        /// bonus (2, 3 or 4 by difficulty) and is unlocked. -1 and bonus 1 when none. The intervals
        /// are kept while a longer pattern could still complete from them, so that a pattern that
        /// starts another does not cut it short.
        /// </summary>
        int CheckPattern()
        {
            DataCenter.Instance.PatternTapBonus = 1;
            List<Pattern> patterns = DataCenter.Instance.PatternList;
            if (patterns == null)
            {
                return -1;
            }
            Pattern tapped = null;
            for (int i = 0; i < patterns.Count; i++)
            {
                int count = patterns[i].NoteList.Count;
                if (count > 0 && count <= tapIntervals.Count && (tapped == null || count > tapped.NoteList.Count)
                    && IsTapped(patterns[i].NoteList, count))
                {
                    tapped = patterns[i];
                }
            }
            if (tapped == null)
            {
                return -1;
            }
            if (!CanGrow(patterns, tapped.NoteList.Count))
            {
                tapIntervals.Clear();
            }
            DataCenter.Instance.PatternTapBonus = 2 + tapped.Difficulty;
            if (!GameSave.GetPatternState(tapped.Id))
            {
                GameSave.UnlockPattern(tapped.Id);
                Debug.Log("[TapWithBeat] Pattern " + tapped.Id + " unlocked");
            }
            Debug.Log("[TapWithBeat] Pattern " + tapped.Id + " tapped, bonus x" + DataCenter.Instance.PatternTapBonus);
            TapWithPatternMarqueeController.Instance.ShowPattern(tapped);
            return tapped.Id;
        }

        /// <summary>
        /// Whether the last intervals, length of them or more, are the start of a longer pattern.
        /// </summary>
        bool CanGrow(List<Pattern> patterns, int length)
        {
            for (int i = 0; i < patterns.Count; i++)
            {
                for (int count = length; count < patterns[i].NoteList.Count && count <= tapIntervals.Count; count++)
                {
                    if (IsTapped(patterns[i].NoteList, count))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Whether the last count intervals are the first count notes.
        /// </summary>
        bool IsTapped(List<int> notes, int count)
        {
            int start = tapIntervals.Count - count;
            for (int j = 0; j < count; j++)
            {
                if (tapIntervals[start + j] != notes[j])
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
