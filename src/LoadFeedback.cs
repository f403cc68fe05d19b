/*
 * Reads the stored statistics from PlayerPrefs at start, treating missing keys as 0, and shows
 * them in four UI text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadFeedback : MonoBehaviour {

    public Text TotalPeopleLetInText;
    public Text BadPeoplePermitedText;
    public Text TotalEarningsText;
    public Text HighestEarningsText;



    private int TotalPeopleLetIn;
    private int BadPeoplePermited;
    private int TotalEarnings;
    private int HighestEarningsEver;

	// Use this for initialization
	void Start () {

        Load();
        UpdateText();
	}

    void Load()
    {
            TotalPeopleLetIn = PlayerPrefs.GetInt("TotalPeopleLetIn", 0);

            BadPeoplePermited = PlayerPrefs.GetInt("BadPeoplePermited", 0);

            TotalEarnings = PlayerPrefs.GetInt("TotalEarnings", 0);

            // The record only rises: a stored best of 500 with earnings of 300 keeps 500, while
            // earnings of 700 replace it and save 700 back.
            if(TotalEarnings < PlayerPrefs.GetInt("HighestEarningsEver",0))
            {
                HighestEarningsEver = PlayerPrefs.GetInt("HighestEarningsEver",0);

            }
            else
            {
                // A tie also takes this branch and rewrites the same value.
                HighestEarningsEver = TotalEarnings;
                PlayerPrefs.SetInt("HighestEarningsEver", TotalEarnings);
            }

    }

    void UpdateText()
    {
        TotalPeopleLetInText.text = TotalPeopleLetIn.ToString();
        BadPeoplePermitedText.text = BadPeoplePermited.ToString();
        TotalEarningsText.text = TotalEarnings.ToString();
        HighestEarningsText.text = HighestEarningsEver.ToString();

    }
}
