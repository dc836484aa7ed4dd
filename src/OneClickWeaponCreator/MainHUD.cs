using UnityEngine;
using UnityEngine.UI;

namespace RALNEVAN.OneClickWeaponCreator
{
    /// <summary>
    /// The game's HUD: timed messages, the score and a flash when the player is hit.
    /// </summary>
    public class MainHUD : MonoBehaviour
    {
        public static MainHUD Singleton = null;

        public Text messageText;
        public Text scoreText;
        public Image strikeImage;
        /// <summary>
        /// How much of the hit flash's alpha fades each second.
        /// </summary>
        public float strikeFadeSpeed = 2.0f;

        private float messageTime = 0.0f;

        private void Awake()
        {
            Singleton = this;
        }

        public void ShowBasicMessage(string message, float seconds)
        {
            messageText.text = message;
            messageTime = seconds;
        }

        public void SetScoreText(string score)
        {
            scoreText.text = score;
        }

        public void NewStrike()
        {
            Color c = strikeImage.color;
            c.a = 1.0f;
            strikeImage.color = c;
        }

        private void Update()
        {
            messageTime -= Time.deltaTime;
            if (messageTime <= 0.0f)
            {
                messageTime = 0.0f;
                messageText.text = "";
            }

            Color c = strikeImage.color;
            c.a = Mathf.Clamp01(c.a - strikeFadeSpeed * Time.deltaTime);
            strikeImage.color = c;
        }
    }
}
