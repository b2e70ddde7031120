/*
 * Runs a timed tree-growing game. Each frame, Update advances a timer toward 180 seconds. Each
 * time the timer crosses another 15-second boundary, it calls tree.Grow, moves the camera and
 * plays the level-up sound. Start wires four buttons, and each one plays a click sound and asks
 * the tree for one of its four fruit types. UpdateUI shows the elapsed time and the tree's level,
 * displayed one higher than the zero-based currentgrowthLevel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrazyTree : MonoBehaviour
{
    [Header("Game Options")]
    const float TreeGrowMaxDuration = 180;


    
    [Header("Game")]
    private float TreeGrowTimer = 0;



    [Header("Extra")]
    public bool acceleratetime = false;
    public float acceleratemult = 2f;


    [Header("UI")]
    public Text TreeGrowTimerText;

    public Text TreeGrowthLevelText;

    public Button Button1;
    public Button Button2;
    public Button Button3;
    public Button Button4;



    [Header("Sound")]
    public AudioSource audioSource;
    public AudioClip ButtonClickSnd;

    public AudioClip LevelupSnd;

    [Header("Scene")]
    public Camera maincamera;
    public Tree tree;
    void Start()
    {
        Button1.onClick.AddListener(OnButton1Click);
        Button2.onClick.AddListener(OnButton2Click);
        Button3.onClick.AddListener(OnButton3Click);
        Button4.onClick.AddListener(OnButton4Click);
    }

    public void OnButton1Click()
    {
        if (audioSource)
        {
            audioSource.PlayOneShot(ButtonClickSnd);
        }
        tree.SpawnFruit1();
    }
    public void OnButton2Click()
    {
        if (audioSource)
        {
            audioSource.PlayOneShot(ButtonClickSnd);
        }
        tree.SpawnFruit2();
    }
    public void OnButton3Click()
    {
        if (audioSource)
        {
            audioSource.PlayOneShot(ButtonClickSnd);
        }
        tree.SpawnFruit3();
    }
    public void OnButton4Click()
    {
        if (audioSource)
        {
            audioSource.PlayOneShot(ButtonClickSnd);
        }
        tree.SpawnFruit4();
    }


    // Update is called once per frame
    void Update()
    {
        if (TreeGrowTimer < TreeGrowMaxDuration)
        {
            TreeGrowTimer += Time.deltaTime;
            if (acceleratetime)
            {
                // When accelerated, the timer gains an extra deltaTime times acceleratemult, so
                // with the default of 2 it runs at three times real time.
                TreeGrowTimer += Time.deltaTime* acceleratemult;
            }
            float duration = 15f;

            // Compares the number of completed 15-second periods with the tree's level; at 31 s,
            // (int)(31/15) is 2, so a tree at level 1 grows to 2.
            if (((int)(TreeGrowTimer / duration))!= tree.currentgrowthLevel)//15秒为周期，到达后升级树木
            {
                tree.Grow();
                print(string.Format("Tree Grow Level: {0}",tree.currentgrowthLevel+1));
                // Moves the camera 1 unit up and 2.5 units back along its own local axes, once per
                // level gained.
                maincamera.transform.Translate(0,1,-2.5f);
                if (audioSource)
                {
                    audioSource.PlayOneShot(LevelupSnd);
                }

            }

            UpdateUI();
        }
        else
        {
            TreeGrowTimer = TreeGrowMaxDuration;
        }
    }


    private void UpdateUI()
    {
        int t=(int) TreeGrowTimer;
        // From one minute on, the time is shown as minutes and seconds, so 75 becomes 1m 15s.
        if (t >= 60)
        {
            TreeGrowTimerText.text = string.Format("Time Passed : {0}m {1}s", t / 60, t % 60);
        }
        else
        {
            TreeGrowTimerText.text = string.Format("Time Passed : {0}s", t);
        }
        TreeGrowthLevelText.text = string.Format("Tree Grow Level: {0}", tree.currentgrowthLevel+1);
    }
}
