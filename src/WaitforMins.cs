/*
 * Every frame, compares the current time with a timestamp saved in PlayerPrefs under "sysString"
 * to count down roughly five minutes to a new life. It shows the remaining time in text fields and
 * loads scene 1 once the countdown passes zero. Escape quits when fewer than one life remains,
 * otherwise it loads scene 1. rewardedButton restores five lives and loads scene 2.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class WaitforMins : MonoBehaviour
{
    public Text Mins, Secs;
    public int mins, secs;
    DateTime currentDate;
    public Text InfoText;
    public Sprite lifeaded;
    public Button rebtn;
    bool watched;
    public bool SetEventHandler = false;

    public string adid;


    void Awake()
    {
        rebtn.interactable = true;
    }
    // Use this for initialization
    void Start()
    {

        watched = true;
        rebtn.interactable = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(KeyCode.Escape) && PlayerPrefs.GetInt("Lives") < 1)
        {
            Application.Quit();
        }

        else if (Input.GetKey(KeyCode.Escape))
        {
            Application.LoadLevel(1);
        }

        timeGet();


    }
    void timeGet()
    {
        currentDate = System.DateTime.Now;

        // The stored string must be a DateTime.ToBinary value written as a decimal number, or
        // Convert.ToInt64 throws.
        DateTime oldDate = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("sysString")));


        TimeSpan difference = currentDate.Subtract(oldDate);

        // Example: 2 min 30 s elapsed gives TotalMinutes 2.5, cast to 2, so mins is 2 and secs is
        // 59 - 30 = 29.
        mins = 4 - (int)difference.TotalMinutes;
        secs = 59 - difference.Seconds;

        // mins first goes negative once five whole minutes have passed.
        if (mins < 0)
        {
            Mins.text = "00";
            Secs.text = "00";
            InfoText.text = "NEW LIFE IN 00:00s, OR CONTINUE BY...";
            Application.LoadLevel(1);

        }
        else
        {
            Mins.text = mins.ToString();
            Secs.text = secs.ToString();
            InfoText.text = "NEW LIFE IN " + mins.ToString() + ":" + secs.ToString() + ", OR CONTINUE BY...";


        }


    }
    public void rewardedButton()
    {
        PlayerPrefs.SetInt("Lives", 5);
        Application.LoadLevel(2);
    }

    public void HandleAdOpened(System.Object sender, EventArgs args)
    {

    }

}
