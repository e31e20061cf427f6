/*
 * Makes a character beside the route speak once when the sailor comes near. Each frame it checks
 * whether the sailor is within awakeDistance before this object and still behind it. The first
 * time this holds, it picks a random line according to the object's name, writes it to the shared
 * "dialogueMessageText" Text and restarts that text's "BlowingWind" animation. The characters
 * named "Barca" and "Hackab" also trigger "jump" on a child Animator, and every named character
 * except "RainFish" plays the "hello" sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class Dialogue_controller : MonoBehaviour
{
    GameObject sailor;

    //when the sailor is close to the object
    public float awakeDistance;

    //bool for triggering dialogue
    bool talked = false;

    /// <summary>
    /// Rolled as CeilToInt of a float range from 0 to n, which gives 1 to n. A roll of exactly 0
    /// matches no branch and shows nothing.
    /// </summary>
    int randomPhrase;

    GameObject dialogueText;

    AudioManager audioManager;
    // Use this for initialization
    void Start()
    {

        // Shared objects are looked up by name, so the scene must contain "AudioManager",
        // "dialogueMessageText" and "sailor".
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        dialogueText = GameObject.Find("dialogueMessageText");
        sailor = GameObject.Find("sailor");
    }

    // Update is called once per frame
    void Update()
    {
        //If the sailor is near the object except for barca that talk when sailor is after the object we want to trigger the dialogue
        if (transform.position.x - awakeDistance <= sailor.transform.position.x && talked == false)
        {
            // Together with the check above, this limits the trigger window to object x minus
            // awakeDistance up to object x. Once the sailor is past the object, this no longer
            // fires.
            if (transform.position.x > sailor.transform.position.x)
            {

                //edit here for different dialogue
                if (this.name == "Barca")
                {
                    audioManager.Play("hello");

                    Animator captainZeroAnim = GetComponentInChildren<Animator>();
                    captainZeroAnim.SetTrigger("jump");
                    //make a random phrase 3 choose
                    randomPhrase = Mathf.CeilToInt(Random.Range(0f, 3f));

                    if (randomPhrase == 1)
                    {
                        dialogueText.GetComponent<Text>().text = "Oh, nice to see ya there sailor!";
                        // Playing with layer -1 and normalized time 0 restarts the animation from
                        // the beginning, so a new line replays it even in mid-animation.
                        dialogueText.GetComponent<Animator>().Play("BlowingWind", -1, 0f);
                    }

                    if (randomPhrase == 2)
                    {
                        dialogueText.GetComponent<Text>().text = "It's a good day to go fishing some cods!";
                        dialogueText.GetComponent<Animator>().Play("BlowingWind", -1, 0f);
                    }

                    if (randomPhrase == 3)
                    {
                        dialogueText.GetComponent<Text>().text = "Today the sun is shining, guess i'll take a break";
                        dialogueText.GetComponent<Animator>().Play("BlowingWind", -1, 0f);
                    }




                }
                if (this.name == "Barca2")
                {
                    audioManager.Play("hello");
                    // A range of 0 to 1 gives 1 for any roll above 0, so this character in effect
                    // has one line.
                    randomPhrase = Mathf.CeilToInt(Random.Range(0f, 1f));

                    if (randomPhrase == 1)
                    {
                        dialogueText.GetComponent<Text>().text = "This damn octopus";
                        dialogueText.GetComponent<Animator>().Play("BlowingWind", -1, 0f);

                    }

                }

                if (this.name == "littleBarca")
                {
                    audioManager.Play("hello");
                    randomPhrase = Mathf.CeilToInt(Random.Range(0f, 2f));

                    if (randomPhrase == 1)
                    {
                        dialogueText.GetComponent<Text>().text = "Ehy, get out of my boat!";
                        dialogueText.GetComponent<Animator>().Play("BlowingWind", -1, 0f);

                    }
                    if (randomPhrase == 2)
                    {
                        dialogueText.GetComponent<Text>().text = "Mmmmmm, there's nothing to fish here";
                        dialogueText.GetComponent<Animator>().Play("BlowingWind", -1, 0f);
                    }
                }

                // This character plays no greeting sound.
                if (this.name == "RainFish")
                {
                    randomPhrase = Mathf.CeilToInt(Random.Range(0f, 2f));

                    if (randomPhrase == 1)
                    {
                        dialogueText.GetComponent<Text>().text = "Damn, it's a fish rain";
                        dialogueText.GetComponent<Animator>().Play("BlowingWind", -1, 0f);

                    }
                    if (randomPhrase == 2)
                    {
                        dialogueText.GetComponent<Text>().text = "It's pouring fishes, go away sailor!";
                        dialogueText.GetComponent<Animator>().Play("BlowingWind", -1, 0f);
                    }
                }

                if (this.name == "Hackab")
                {
                    audioManager.Play("hello");

                    Animator Hackab = GetComponentInChildren<Animator>();
                    Hackab.SetTrigger("jump");
                    randomPhrase = Mathf.CeilToInt(Random.Range(0f, 2f));

                    if (randomPhrase == 1)
                    {
                        dialogueText.GetComponent<Text>().text = "I'm gonna catch you sooner or later Moby Dick!";
                        dialogueText.GetComponent<Animator>().Play("BlowingWind", -1, 0f);

                    }
                    if (randomPhrase == 2)
                    {
                        dialogueText.GetComponent<Text>().text = "I will kill that whale, I swear";
                        dialogueText.GetComponent<Animator>().Play("BlowingWind", -1, 0f);
                    }
                }
                // Set after all the name checks, so an object whose name matches none of them is
                // still marked as talked and stays silent.
                talked = true;
            }
        }
    }

}
