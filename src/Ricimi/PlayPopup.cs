/*
 * Fills a level popup with its level number, time texts and star colors, and starts the level by
 * loading scene "1" with the level number as data. SetLevelNumber must run before StartLevel,
 * because StartLevel reads the LevelNumber field that SetLevelNumber stores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Ricimi
{
    public class PlayPopup : Popup
    {
        public Color enabledColor;
        public Color disabledColor;
        
        public Image leftStarImage;
        public Image middleStarImage;
        public Image rightStarImage;

        public Text levelText;
        public Text ObjectiveText;
        public Text yourBestTimeText;
        public Text topTimeText;
        public Text avgTimeText;
        public int LevelNumber;

        public void SetLevelNumber(int levelNumber,int yourTime,int topTime,int avgTime)
        {
            this.levelText.text = "Level "+levelNumber;
            this.LevelNumber = levelNumber;

            // A personal time of 1 or less shows "Play Now!", while the top and average times show
            // "?".
            this.yourBestTimeText.text = this.getTimeString(yourTime, "Play Now!");
            this.topTimeText.text = this.getTimeString(topTime, "?");
            this.avgTimeText.text =  this.getTimeString(avgTime, "?");
        }

        /// <summary>
        /// Times of 0 or 1 second return the default text; larger values are formatted as minutes
        /// and seconds, for example 75 gives "01:15s".
        /// </summary>
        private string getTimeString(int time, string defaultString)
        {
            string timeString = defaultString;
            if (time > 1)
            {
                TimeSpan t = new TimeSpan(0, 0, time);
                timeString = string.Format("{0:00}:{1:00}s", t.Minutes, t.Seconds);
            }
            return timeString;
        }

        /// <summary>
        /// Lights the first N stars from left to right with enabledColor; any count outside 0 to 3
        /// leaves the colors unchanged.
        /// </summary>
        public void SetAchievedStars(int starsObtained)
        {
            // si 1 va logicamente decendiendo
            if (starsObtained == 0)  
            {
                leftStarImage.color = disabledColor;
                middleStarImage.color = disabledColor;
                rightStarImage.color = disabledColor;
            }
            else if (starsObtained == 1)  
            {
                leftStarImage.color = enabledColor;
                middleStarImage.color = disabledColor;
                rightStarImage.color = disabledColor;
            }
            else if (starsObtained == 2)  
            {
                leftStarImage.color = enabledColor;
                middleStarImage.color = enabledColor;
                rightStarImage.color = disabledColor;
            }
            else if (starsObtained == 3)  
            {
                leftStarImage.color = enabledColor;
                middleStarImage.color = enabledColor;
                rightStarImage.color = enabledColor;
            }
        }

        public void StartLevel()
        {
            // The level number is passed as a string under the key "level" for the loaded scene to
            // read.
            var data = new Dictionary<string,string>();
            data.Add("level",this.LevelNumber.ToString());
            Scenes.Load("1",data);
        }
    }
}
