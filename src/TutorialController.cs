/*
 * Shows tutorial page prefabs one at a time as children of this object while the game is paused.
 * The next button advances the pages, and skip or to-battle ends the tutorial. On the last page,
 * next and skip are destroyed and the to-battle button is revealed. Ending resumes the game,
 * broadcasts EventUITutorialRemoved and destroys this object.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour
{
    public GameObject[] tutorialPages;
    public GameObject skipButton;
    public GameObject nextButton;
    public GameObject toBattleButton;

    private int currentPage = 0;
    private GameObject currentTutorialPage;

    void Start()
    {
        if (skipButton != null)
        {
            tk2dUIItem skip = skipButton.GetComponent<tk2dUIItem>();
            skip.OnClickUIItem += OnClickSkipButton;
        }

        if (nextButton != null)
        {
            tk2dUIItem next = nextButton.GetComponent<tk2dUIItem>();
            next.OnClickUIItem += OnClickNextButton;
        }

        if (toBattleButton != null)
        {
            tk2dUIItem battle = toBattleButton.GetComponent<tk2dUIItem>();
            battle.OnClickUIItem += OnClickToBattleButton;
	    // Hidden until ViewNextPage reaches the last page.
	    toBattleButton.SetActive(false);
        }

        StartTutorial();
    }

    void Update()
    {
    }

    void OnClickSkipButton(tk2dUIItem obj)
    {
        EndTutorial();
    }

    void OnClickNextButton(tk2dUIItem obj)
    {
        // The index is incremented before display; next is destroyed on the last page, so this
        // path cannot step past the final index.
        currentPage += 1;
        ViewNextPage();
    }

    void OnClickToBattleButton(tk2dUIItem obj)
    {
        EndTutorial();
    }

    void StartTutorial()
    {
	GetComponent<PauseController>().Pause();
        ViewNextPage();
    }

    void EndTutorial()
    {
	GetComponent<PauseController>().Resume();
        Messenger.Broadcast("EventUITutorialRemoved", MessengerMode.DONT_REQUIRE_LISTENER);
        Destroy(gameObject);
    }

    void ViewNextPage()
    {
        if (currentTutorialPage != null)
        {
            Destroy(currentTutorialPage);
        }

        // An empty tutorialPages array throws here on the first call from StartTutorial.
        GameObject page = tutorialPages[currentPage];
        currentTutorialPage = Instantiate(page) as GameObject;
        currentTutorialPage.transform.parent = gameObject.transform;
	// Each page sits at a fixed local offset under this object.
	Vector3 pos = new Vector3(0, -71f, -1f); 
        currentTutorialPage.transform.localPosition = pos;

        // With a single page, this branch runs immediately, so to-battle is shown from the start.
        if (currentPage == tutorialPages.Length-1)
        {
            if (nextButton != null)
            {
                Destroy(nextButton);
            }

            if (skipButton != null)
            {
                Destroy(skipButton);
            }

            if (toBattleButton != null)
            {
                toBattleButton.SetActive(true);
            }
        }
    }
}
