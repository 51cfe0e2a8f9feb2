/*
 * Shows a timed toast for a completed challenge and closes it in one of three ways: automatically
 * after 6 s, by a tap anywhere once 4 s have passed, or through the show-challenges button, which
 * also opens the store's challenge tab. SetUp must run before ShowToaster, because it supplies the
 * localisation controller and the ChallengesTimer. Each closing path cancels both pending timers,
 * removes the button listener added on show, plays the hide trigger and sets the timer's
 * toasterStatus back to hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace MetaGame
{
    public class ChallengeToaster : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI descriptionText;
        [SerializeField]
        private TextMeshProUGUI completeText;
        [SerializeField]
        private Button showChallengesButton;
        [SerializeField]
        private Animator toasterAnimator;
    
        StoreController storeController;
        LocalisationController localisationController;
        ChallengesTimer challengesTimer;

        /// <summary>
        /// These are Animator trigger names. Both triggers are reset before one is set, so a
        /// trigger left pending from an earlier show or hide cannot fire afterwards.
        /// </summary>
        const string showToaster = "show";
        const string hideToaster = "hide";
    
        /// <summary>
        /// show tells Update whether to poll taps. canCloseToaster turns true only when
        /// EnableButtonHideToaster runs, 4 s after ShowToaster.
        /// </summary>
        bool show;
        bool canCloseToaster;
    
        public void SetUp(StoreController storeController, LocalisationController localisationController)
        {
            completeText.text = localisationController.GetString("loc_challenge_next");
            this.storeController = storeController;
            challengesTimer = storeController.challengeTimer;
            this.localisationController = localisationController;
        }
    
        void Update ()
        {
            // While shown, a fresh tap anywhere except the show-challenges button closes the toast
            // once the 4 s close delay has passed.
            if (show)
            {
                if (GetInput())
                {
                    ButtonHideToaster();
                }
            }
        }
    
        /// <summary>
        /// Returns true only on the frame the first touch begins, and only if the UI raycast hits
        /// nothing or hits objects that don't include the show-challenges button. A tap on that
        /// button goes to its click handler rather than closing the toast. Mouse input is not read.
        /// </summary>
        bool GetInput()
        {
            // The event data is built without an EventSystem, and only its position is filled in
            // before the raycast.
            PointerEventData eventData = new PointerEventData(null);
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    eventData.position = Input.GetTouch(0).position;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, results);
            if (results.Count == 0)
                return true;
            for (int i = 0; i < results.Count; i++)
            {
                if ((results[i].gameObject == showChallengesButton.gameObject))
                    return false;
            }
            return true;
        }
    
        public void ShowToaster(string description, int target)
        {
            descriptionText.text = localisationController.GetString(description, target);
            // The hide paths remove this listener, so the button opens the challenge tab only
            // while a toast is up.
            showChallengesButton.onClick.AddListener(ShowChallenges);
            toasterAnimator.ResetTrigger(showToaster);
            toasterAnimator.ResetTrigger(hideToaster);
            toasterAnimator.SetTrigger(showToaster);
            // Invoke finds methods by name, so these strings must match EnableButtonHideToaster
            // and AutoHideToaster exactly.
            Invoke("EnableButtonHideToaster", 4f);
            Invoke("AutoHideToaster", 6f);
            show = true;
        }

        void EnableButtonHideToaster()
        {
            canCloseToaster = true;
        }
    
        /// <summary>
        /// Does nothing until canCloseToaster is set, so a tap in the first 4 s is ignored and not
        /// remembered.
        /// </summary>
        public void ButtonHideToaster()
        {
            if (canCloseToaster)
            {
                CancelInvoke("AutoHideToaster");
                CancelInvoke("EnableButtonHideToaster");
                showChallengesButton.onClick.RemoveListener(ShowChallenges);
                toasterAnimator.ResetTrigger(showToaster);
                toasterAnimator.SetTrigger(hideToaster);
                show = false;
                canCloseToaster = false;
                challengesTimer.toasterStatus = ChallengesTimer.ToasterStatus.hidden;
            }
        }
    
        /// <summary>
        /// Unlike ButtonHideToaster, this ignores canCloseToaster. ChallengesTimer also calls it
        /// when a level-up or collect dialogue appears, and then overwrites the hidden status set
        /// here with queued.
        /// </summary>
        public void AutoHideToaster()
        {
            CancelInvoke("EnableButtonHideToaster");
            CancelInvoke("AutoHideToaster");
            showChallengesButton.onClick.RemoveListener(ShowChallenges);
            toasterAnimator.ResetTrigger(showToaster);
            toasterAnimator.SetTrigger(hideToaster);
            show = false;
            canCloseToaster = false;
            challengesTimer.toasterStatus = ChallengesTimer.ToasterStatus.hidden;
        }

        void ShowChallenges()
        {
            CancelInvoke("AutoHideToaster");
            CancelInvoke("EnableButtonHideToaster");
            showChallengesButton.onClick.RemoveListener(ShowChallenges);
            toasterAnimator.ResetTrigger(showToaster);
            toasterAnimator.SetTrigger(hideToaster);
            storeController.OpenChallengeTab();
            show = false;
            canCloseToaster = false;
            challengesTimer.toasterStatus = ChallengesTimer.ToasterStatus.hidden;
        }
    }
}
