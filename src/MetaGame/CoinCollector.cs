/*
 * Plays a coin-collection effect. Collect, MidGameCollection or ChallengeCollection places the
 * collector, sets the starting balance and the amount each coin adds, and fires an animator
 * trigger. OnCoinsReady or OnQuickCoinsReady then reads the animator's current time, gives each
 * coin a random start and flight length, and hands motion over to Update. Update eases each coin's
 * parent upward, shrinks it, and on landing calls Pulse, which adds one share to the label and
 * enlarges it. Once every coin has landed and waited briefly, OnCollectDone notifies the dialogue
 * in collect-dialogue mode and hides the object. An entry method must run before a ready method,
 * since the animator and coins are cached there.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

namespace MetaGame
{
    /// <summary>
    /// Update also runs in the editor, but nothing moves while the mode is False.
    /// </summary>
    [ExecuteInEditMode]
    public class CoinCollector : MonoBehaviour
    {
        [SerializeField]
        TextMeshProUGUI currencyLabel;
        [SerializeField]
        AudioSource audioSource;
        [SerializeField]
        AudioClip cashSound;
        [SerializeField]
        AudioClip[] audioCLips;
        Animator animator;
        Image[] coins;
        CollectDialogue collectDialogue;

        /// <summary>
        /// Label scale at the moment a coin lands, eased back to 1 over PULSE_DURATION seconds.
        /// </summary>
        Vector3 PULSE_START_SCALE = Vector3.one * 1.4f;
        const float PULSE_DURATION = 0.1f;

        /// <summary>
        /// False means idle; both other modes run the flight in Update, but MidGame suppresses
        /// haptics and sound and skips the dialogue callback.
        /// </summary>
        enum AnimateCoins { False, CollectDialouge, MidGame }
        AnimateCoins animateCoins = AnimateCoins.False;

        CoinAnimData[] coinAnimData;

        /// <summary>
        /// One coin's flight: positions in the parent's anchored space, startTime on the animTime
        /// clock, deltaTime as flight length, and done so it pulses only once.
        /// </summary>
        struct CoinAnimData
        {
            public Vector2 startPos;
            public Vector2 endPos;
            public float startTime;
            public float deltaTime;
            public bool done;
        }

        float animTime, animDuration;

        /// <summary>
        /// currentAmount is a double so fractional shares accumulate: 1000 over 3 coins from zero
        /// shows $333, $667, then $1,000.
        /// </summary>
        double currentAmount, increment;

        float pulseTime;

        public void Collect(CollectDialogue cDialogue, bool collectDouble, long startingAmount, long amount)
        {
            collectDialogue = cDialogue;

            currentAmount = startingAmount;

            // Starting the pulse clock at full duration keeps the eased label scale at 1 instead
            // of popping.
            pulseTime = PULSE_DURATION;

            gameObject.SetActive(true);

            // Cached on the first call only; passing true also collects images on inactive
            // children.
            if (animator == null)
            {
                animator = GetComponent<Animator>();
                coins = GetComponentsInChildren<Image>(true);
            }

            // For example, 1000 spread over 10 coins adds 100 per landing.
            increment = (double)amount / coins.Length;

            (transform as RectTransform).anchoredPosition = new Vector2(0, collectDouble ? -130 : 190);

            // Stops Update moving coins from an earlier run while the animator replays.
            animateCoins = AnimateCoins.False;
            animator.enabled = true;

            // All three triggers are cleared so a trigger left pending by an earlier call can't
            // fire an extra transition.
            animator.ResetTrigger("Play_Collectable");
            animator.ResetTrigger("Play_Challenge");
            animator.ResetTrigger("Play");
            animator.SetTrigger("Play");

            audioSource.PlayOneShot(cashSound, 0.7f);
		}

        public void MidGameCollection(long startingAmount, long amount)
        {       
            currentAmount = startingAmount;

            pulseTime = PULSE_DURATION;

            gameObject.SetActive(true);
            
            if (animator == null)
            {
                animator = GetComponent<Animator>();
                coins = GetComponentsInChildren<Image>(true);
            }

            increment = (double)amount / coins.Length;

            (transform as RectTransform).anchoredPosition = new Vector2(0, -300);

            animateCoins = AnimateCoins.False;
            animator.enabled = true;
            
            animator.ResetTrigger("Play");
            animator.ResetTrigger("Play_Collectable");
            animator.ResetTrigger("Play_Challenge");
            animator.SetTrigger("Play_Collectable");

        }

        public void ChallengeCollection(long startingAmount, long amount, int challengeID)
        {
            currentAmount = startingAmount;

            pulseTime = PULSE_DURATION;

            gameObject.SetActive(true);
            
            if (animator == null)
            {
                animator = GetComponent<Animator>();
                coins = GetComponentsInChildren<Image>(true);
            }

            // The share is computed as in Collect; the collector then sits at x 425 and 300 units
            // lower per challenge ID, e.g. ID 0 at y 750 and ID 2 at y 150.
            increment = (double)amount / coins.Length;

            (transform as RectTransform).anchoredPosition = new Vector2(425, 750 + challengeID * -300);

            animateCoins = AnimateCoins.False;
            animator.enabled = true;
            
            animator.ResetTrigger("Play");
            animator.ResetTrigger("Play_Collectable");
            animator.ResetTrigger("Play_Challenge");
            animator.SetTrigger("Play_Challenge");

            audioSource.PlayOneShot(cashSound, 0.7f);
        }

        public void Update()
        {            
            if (animateCoins == AnimateCoins.CollectDialouge || animateCoins == AnimateCoins.MidGame)
            {
                int finishedCount = 0;

                for (int i = 0; i < coins.Length; i ++)
                {
                    // Coins whose random start hasn't come yet stay put and don't count as
                    // finished.
                    if (animTime >= coinAnimData[i].startTime)
                    {
                        float t = (animTime - coinAnimData[i].startTime)/ coinAnimData[i].deltaTime;

                        RectTransform rt = coins[i].transform.parent as RectTransform;

                        // The coin's parent is moved, not the image itself.
                        rt.anchoredPosition = EaseInOut(animTime - coinAnimData[i].startTime, coinAnimData[i].deltaTime, coinAnimData[i].startPos, 
                                                        coinAnimData[i].endPos - coinAnimData[i].startPos);

                        // Shrinks over the last 30% of the flight: t = 0.85 gives scale 0.5, and
                        // since Lerp clamps, the scale stays at zero once t reaches 1.
                        if (t >= 0.7f)                        
                            rt.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, (t - 0.7f) / 0.3f);
                        
                        // t stays at or above 1 on later frames, so the done flag limits each coin
                        // to one pulse.
                        if (t >= 1.0f && !coinAnimData[i].done)
                        {
                            coinAnimData[i].done = true;
                            Pulse();
                        }


                        // A coin counts as finished only 0.2 s after it lands.
                        if (animTime >= (coinAnimData[i].startTime + coinAnimData[i].deltaTime + 0.2f))
                            finishedCount++;
                    }
                }

                // Quartic ease from 1.4 back to 1: halfway through the pulse the scale is still
                // 1.375, so the shrink happens late.
                currencyLabel.transform.localScale = EaseInQuart(PULSE_START_SCALE, Vector3.one, Mathf.Clamp01(pulseTime / PULSE_DURATION));

                // OnCollectDone deactivates the object, which stops Update; the scale is reset
                // because a pulse may still be mid-ease.
                if (finishedCount == coins.Length)
                {
                    OnCollectDone();
                    currencyLabel.transform.localScale = Vector3.one;
                }

                // The clock advances after evaluation, so the first frame uses the exact time read
                // from the animator.
                animTime += Time.deltaTime;
                pulseTime += Time.deltaTime;
            }
		}

        public void OnCoinsReady()
        {            
            // normalizedTime times clip length gives seconds into layer 0's clip: 0.5 of a 2 s
            // clip sets animTime to 1.
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);

            animTime = info.normalizedTime * info.length;
            animDuration = info.length;

            coinAnimData = new CoinAnimData[coins.Length];

            for (int i = 0; i < coinAnimData.Length; i ++)
            {
                coinAnimData[i] = new CoinAnimData();

                // Flights begin wherever the animation left each coin.
                coinAnimData[i].startPos = (coins[i].transform.parent as RectTransform).anchoredPosition;
                // The target is in the collector's local space: y is 1210 minus the collector's
                // own y, less 100 when the device flag is set, so after Collect with collectDouble
                // (y = −130) it is 1340.
                coinAnimData[i].endPos = new Vector2(0.0f, 1210 - (transform as RectTransform).anchoredPosition.y - (DallaVo.Ui.UiAdjust.UiAdjustSceneController.DeviceIsIPhoneX ? 100 : 0));
                // Starts are staggered across a 0.1 s window.
                coinAnimData[i].startTime = Random.Range(animTime, animTime + PULSE_DURATION);
                coinAnimData[i].deltaTime = Random.Range(0.2f, 0.5f);
                coinAnimData[i].done = false;
            }

            animateCoins = AnimateCoins.CollectDialouge;
            // The animator is disabled so it no longer overwrites the positions Update writes.
            animator.enabled = false;
        }

        public void OnQuickCoinsReady()
        {
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);

            animTime = info.normalizedTime * info.length;
            animDuration = info.length;

            coinAnimData = new CoinAnimData[coins.Length];

            for (int i = 0; i < coinAnimData.Length; i++)
            {
                coinAnimData[i] = new CoinAnimData();

                coinAnimData[i].startPos = (coins[i].transform.parent as RectTransform).anchoredPosition;
                // Unlike OnCoinsReady, this also subtracts the collector's x, so coins meet at the
                // parent's x 0; after ChallengeCollection (x 425) the target x is −425.
                coinAnimData[i].endPos = new Vector2(0.0f - (transform as RectTransform).anchoredPosition.x, 1210 - (transform as RectTransform).anchoredPosition.y - (DallaVo.Ui.UiAdjust.UiAdjustSceneController.DeviceIsIPhoneX ? 100 : 0));
                coinAnimData[i].startTime = Random.Range(animTime, animTime + PULSE_DURATION);
                coinAnimData[i].deltaTime = Random.Range(0.2f, 0.5f);
                coinAnimData[i].done = false;
            }

            animateCoins = AnimateCoins.MidGame;
            animator.enabled = false;
        }


        void Pulse()
        {
            currentAmount += increment;
            // N0 adds group separators and rounds away decimals.
            currencyLabel.text = string.Format("${0}", currentAmount.ToString("N0"));

            currencyLabel.transform.localScale = PULSE_START_SCALE;
            // Restarts the label's scale ease from PULSE_START_SCALE.
            pulseTime = 0.0f;

            if (animateCoins != AnimateCoins.MidGame)
            {
                DallaVo.HapticFeedback.ImpactVibrate(DallaVo.HapticFeedback.ImpactStyle.Light);
                audioSource.PlayOneShot(audioCLips[Random.Range(0, audioCLips.Length)]);
            }
        }

        public void OnCollectDone()
        {
            // The active check makes repeated calls notify the dialogue only once; only Collect
            // sets collectDialogue, which fits the mode check below.
            if (gameObject.activeSelf)
            {
                if (animateCoins == AnimateCoins.CollectDialouge)
                {
                    collectDialogue.CoinsCollected();                    
                }

                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Quadratic ease-in-out: it accelerates over the first half and decelerates over the
        /// second, reaching start + delta/2 at half duration and start + delta at full duration.
        /// </summary>
        public static Vector2 EaseInOut(float time, float duration, Vector2 start, Vector2 delta)
        {
            time /= duration / 2;
            if (time < 1) return delta / 2 * time * time + start;
            time--;
            return -delta / 2 * (time * (time - 2) - 1) + start;
        }

        /// <summary>
        /// Quadratic ease-out from a to b: t = 0 gives a, t = 1 gives b, and t = 0.5 is already
        /// three quarters of the way.
        /// </summary>
        public static Vector3 EaseOutQuad(Vector3 a, Vector3 b, float t)
        {
            return (a - b) * t * (t - 2) + a;
        }

        /// <summary>
        /// Quartic ease-in from a to b: at t = 0.5 it has moved only 1/16 of the way.
        /// </summary>
        public static Vector3 EaseInQuart(Vector3 a, Vector3 b, float t)
        {
            return (b - a) * t * t * t * t + a;
        }
    }

}
