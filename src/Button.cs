/*
 * Turns a completed press on a UI element into one game action. Pointer down plays a down sound
 * and arms the button. Releasing while still armed plays an up sound and calls a method on the
 * scene's game manager, or on one of its players, chosen by buttonNumber. Leaving the button
 * before release disarms it, so dragging off cancels the action. Start finds both managers by
 * object name, so those objects must exist by then.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Button : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{

    public ButtonTypeEnum buttonType;
    /// <summary>
    /// Only this value picks the action in OnPointerUp; any value without a case falls to default
    /// and does nothing.
    /// </summary>
    public ButtonEnum buttonNumber;

    public bool isRound;
    public float radius;

    GameManager2 gameManager;
    AudioManager audioManager;
    /// <summary>
    /// Set on pointer down and cleared on exit or after a dispatch, so only a down followed by an
    /// up on this button acts.
    /// </summary>
    bool isPressed;

    // Start is called before the first frame update
    void Start()
    { 
        // If no object has this exact name, Find returns null and GetComponent throws here.
        gameManager = GameObject.Find("Game Manager").GetComponent<GameManager2>();
        audioManager = GameObject.Find("Audio Manager").GetComponent<AudioManager>();

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isPressed = true;
        audioManager.ButtonDown();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (isPressed)
        {
        audioManager.ButtonUp();
                // Cases ending in 0 or 1 pass that digit as the argument, e.g. pause1 calls
                // PauseGame(1); help1 indexes player[1], so the array needs at least two entries.
                switch (buttonNumber)
                {
                    case ButtonEnum.help0:
                        gameManager.player[0].Help();
                        break;

                    case ButtonEnum.help1:
                        gameManager.player[1].Help();
                        break;

                    case ButtonEnum.continue0:
                        gameManager.ContinueGame();
                        break;


                    // Both continue buttons call ContinueGame without an index, so they act the
                    // same.
                    case ButtonEnum.continue1:
                        gameManager.ContinueGame();
                        break;


                    case ButtonEnum.pause0:
                        gameManager.PauseGame(0);
                        break;

                    case ButtonEnum.pause1:
                        gameManager.PauseGame(1);
                        break;

                    case ButtonEnum.startSingle:
                        gameManager.ChooseSingleDifficulty();
                        break;

                    case ButtonEnum.startDouble:
                        gameManager.GameReady(2);
                        break;

                    case ButtonEnum.end0:
                        gameManager.EndGame(0);
                        break;

                    case ButtonEnum.end1:
                        gameManager.EndGame(1);
                        break;

                    case ButtonEnum.confirm0:
                        gameManager.ConfirmButton(0);
                        break;

                    case ButtonEnum.confirm1:
                        gameManager.ConfirmButton(1);
                        break;     

                    case ButtonEnum.unconfirm0:
                        gameManager.UnConfirmButton(0);
                        break;

                    case ButtonEnum.unconfirm1:
                        gameManager.UnConfirmButton(1);
                        break;

                    case ButtonEnum.difficulty0:
                        gameManager.SetSingleDifficultyAndStartGame(0);
                        break;


                    case ButtonEnum.difficulty1:
                        gameManager.SetSingleDifficultyAndStartGame(1);
                        break;
             

                    case ButtonEnum.difficulty2:
                        gameManager.SetSingleDifficultyAndStartGame(2);
                        break;

                    case ButtonEnum.retry0:
                        gameManager.Retry();
                        break;

                    case ButtonEnum.skip0:
                        gameManager.NextGameSingle();
                        break;

                    // Opening and leaving settings share one method, told apart by the argument 0
                    // or 1.
                    case ButtonEnum.settings:
                        gameManager.Settings(0);
                        break;

                    case ButtonEnum.about:
                        gameManager.About();
                        break;

                    case ButtonEnum.backFromSettings:
                        gameManager.Settings(1);
                        break;

                    case ButtonEnum.difficultyOther:
                        gameManager.DiffcultyOther();
                            break;

                    // Hides the challenge canvas directly instead of going through a manager
                    // method.
                    case ButtonEnum.backFromChallenge:
                        gameManager.challengeCanvas.SetActive(false);
                        break;

                    case ButtonEnum.clearRecords:
                        gameManager.ClearRecords();
                        break;

                    default:
                        break;
                }

            // Cleared after the dispatch so a later up without a new down does nothing.
            isPressed = false;
        }  
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // An exit before release disarms the button, so releasing elsewhere plays no sound and
        // takes no action.
        isPressed = false;
    }

}
