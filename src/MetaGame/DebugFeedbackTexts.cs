/*
 * Debug panel for browsing feedback strings. SetUp copies each StringsList's name and strings into
 * stringTests, and two buttons step a type index and a string index that wrap to zero. The play
 * button passes the selected string to MetaGameManager.DebugShowHitText. UpdateText shows the type
 * name, the index and the string, with their prefixes stripped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MiniGame;

namespace MetaGame
{
    public class DebugFeedbackTexts : MonoBehaviour
    {
        #region Private variables
        private MetaGameManager metaGameManager;
        private LaunchBallController launchController;

        public class StringsTest
        {
            public string stringType;
            public string[] strings;
        }
        public StringsList[] stringLists;
        public List<StringsTest> stringTests;
        #endregion

        #region Serialized variables
        [SerializeField]
        private Button HideButton;
        [SerializeField]
        private Button PlayFeedbackButton;
        [SerializeField]
        private Button GetNextTypeButton;
        [SerializeField]
        private Button GetNextIntButton;
        [SerializeField]
        private TextMeshProUGUI showText;
        [SerializeField]
        private TextMeshProUGUI typeText;
        [SerializeField]
        private TextMeshProUGUI intText;
        /// <summary>
        /// These are indices into stringTests and into its strings array, and the wrap logic keeps
        /// them in range.
        /// </summary>
        private int currentType;
        private int currentInt;
        #endregion

        #region Class methods
        public void SetUp(MetaGameManager metaGameManager)
        {
            // The list is rebuilt on each SetUp so that repeated calls do not duplicate entries.
            stringTests = new List<StringsTest>();
            this.metaGameManager = metaGameManager;
            launchController = FindObjectOfType<LaunchBallController>();

            // Removing each listener before adding it keeps one listener per button even if SetUp
            // runs again.
            HideButton.onClick.RemoveListener(HideThis);
            PlayFeedbackButton.onClick.RemoveListener(ShowText);
            GetNextTypeButton.onClick.RemoveListener(GetNextTextType);
            GetNextIntButton.onClick.RemoveListener(GetNextTextInt);
            HideButton.onClick.AddListener(HideThis);
            PlayFeedbackButton.onClick.AddListener(ShowText);
            GetNextTypeButton.onClick.AddListener(GetNextTextType);
            GetNextIntButton.onClick.AddListener(GetNextTextInt);

            // Assumes stringLists and each of its string arrays are non-empty, because UpdateText
            // below reads index 0 of both.
            for(int i = 0; i < stringLists.Length; i += 1)
            {
                StringsTest test = new StringsTest();
                test.stringType = stringLists[i].name;
                test.strings = stringLists[i].GetStrings();
                stringTests.Add(test);
            }

            currentType = 0;
            currentInt = 0;
            UpdateText();
        }
        #endregion

        #region Local methods
        private void HideThis()
        {
            gameObject.SetActive(false);
        }
        private void ShowText()
        {
            // The manager gets the full string, with its prefix; only the on-screen copy is
            // stripped.
            metaGameManager.DebugShowHitText(stringTests[currentType].strings[currentInt]);
            UpdateText();
        }
        private void GetNextTextType()
        {
            // With 3 types, index 2 wraps to 0. The string index resets because the new type may
            // hold fewer strings.
            if(currentType + 1 >= stringTests.Count)
            {
                currentType = 0;
            }
            else
            {
                currentType += 1;
            }
            currentInt = 0;
            UpdateText();
        }
        private void GetNextTextInt()
        {
            if (currentInt + 1 >= stringTests[currentType].strings.Length)
            {
                currentInt = 0;
            }
            else
            {
                currentInt += 1;
            }
            UpdateText();
        }
        private void UpdateText()
        {
            // For example, "HitStringsList" shows as "Hit". The line below strips "loc_" from the
            // shown string.
            typeText.text = stringTests[currentType].stringType.Replace("StringsList", string.Empty);
            intText.text = currentInt.ToString();
            showText.text = stringTests[currentType].strings[currentInt].Replace("loc_", string.Empty);
        }
        #endregion
    }
}
