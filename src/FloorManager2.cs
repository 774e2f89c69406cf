/*
 * Builds and runs a word-matching floor for one or two players: character tapes laid out from a
 * poem act as targets, and shuffled character cubes are dropped near them. Start turns the screen
 * edges into wall positions and play bounds. InitiateFloor or InitiateSingleFloor counts
 * sentences, picks a layout, lays tapes through SpawnTextTapes, then starts a coroutine that
 * spawns cubes and activates the game. Tapes must exist first, because cube positions index into
 * the tape lists. The per-side lists guidanceTapes and textCubes are the state that ShowWord,
 * ShowSentence, ClearSentence, WinningTest and Solve all read and change. A separate system spells
 * on-screen messages as cubes, using flags shared by two coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloorManager2 : MonoBehaviour
{
    public GameObject currentFloor;
    public GameManager2 gameManager;
    public CubeSpawner cubeSpawner;
    public TapeSpawner tapeSpawner;
    public PoemController poemController;

    /// <summary>
    /// Position in guidanceTapes[0] of the next tape ShowNextTutorialWord considers.
    /// InitiateSingleFloor resets it to 0, and each call moves it past already-taped tapes and then
    /// one more.
    /// </summary>
    public int tutorialTapeIndex;
    /// <summary>
    /// Layout of message cubes: Y height, the starting X of the first line, and the step used both
    /// along Z between letters and, plus 0.1, along X between lines.
    /// </summary>
    public float messageCubeHeight;
    public float messageCubeX;
    public float messageCubeKerning;
    /// <summary>
    /// Filled in Start with six fixed entries. ShowMessage and DeleteMessage address them by list
    /// index, for example 0 right after single-player spawning, 3 when repeating a challenge and 4
    /// in cheating mode.
    /// </summary>
    public List<OnScreenMessage> messages;
    public GameObject messageCubePrefab;
    public GameSL gameSL;
    /// <summary>
    /// Always sized 2, one poem per side. Single-player mode fills only index 0.
    /// </summary>
    public Poem[] currentPoem;
    private int numberOfSentencesOnTheFloor;
    /// <summary>
    /// One on-screen message and the cubes that spell it. isSpawning and isDeleting keep
    /// SpawnMessageString and JumpAndDisappear from working on the same cube list at once, and isOn
    /// marks a fully spawned message so ShowMessage won't spawn it twice.
    /// </summary>
    public class OnScreenMessage
    {
        public string message;
        public List<GameObject> messageCubes;
        public bool isOn;
        public bool isSpawning;
        public bool isDeleting;

        public OnScreenMessage(string messageP)
        {
            message = messageP;
            messageCubes = new List<GameObject>();
        }
    }

    /// <summary>
    /// The 1.3 added to each bound in Start equals half of cubeMediumWidth (2.6).
    /// </summary>
    public const int largestNumberOfCubes = 170;
    public float xTop;          //the same as x axis, positive side
    public float xBottom;       //the same as x axis, negative side
    public float zLeft;         //the same as z axis, negative side
    public float zRight;        //the same as z axis, positive side
    private const float cubeWidth = 2.6f;
    public const float cubeMediumWidth = 2.6f;
    public GameObject topWall;
    public GameObject bottomWall;
    public GameObject leftWall;
    public GameObject rightWall;
    /// <summary>
    /// Index 0 holds player 0's cubes and index 1 player 1's. Each entry is a spawned cube with a
    /// CubeController2 component, which every help and solve method fetches.
    /// </summary>
    public List<GameObject>[] textCubes;
    /// <summary>
    /// Every cube ShowNextTutorialWord sets shining is appended here. InitiateSingleFloor clears
    /// it, so it must be assigned before that runs.
    /// </summary>
    public List<CubeController2> shiningCubeControllers;
    /// <summary>
    /// Per-side list of text tapes in text order, with punctuation and '-' skipped. SpawnTextCubes
    /// and SpawnTextCubesSingle walk these lists in order to place cubes, and the help methods
    /// match cubes to them by serialNumber or by char.
    /// </summary>
    public List<GameObject>[] guidanceTapes;    //the tapes sent out to guide firstly
    /// <summary>
    /// Half the main camera's height, set in Start. Five-character cubes in two-player mode drop
    /// from here, and other cubes from this value divided by 2.472.
    /// </summary>
    private float spawnHeight;
    private Camera cam;
    /// <summary>
    /// Sentence count per side, counted from '，' and '。'. ShowWord and ShowSentence use it to stop
    /// recursing at the last sentence (count minus one).
    /// </summary>
    private int[] numberOfSentences;
    public float cutoffCurveConst;
    /// <summary>
    /// Passed as the two force bounds to CubeController2.Jump when a helped cube is thrown onto its
    /// tape.
    /// </summary>
    private const float helpJumpLow = 100f;
    private const float helpJumpHigh = 180f;
    /// <summary>
    /// Set only when a spawning coroutine finishes. Nothing in this class sets it back to false.
    /// </summary>
    public bool spawnFinished;

    public bool tutorialFinishesAfterThis;
    /// <summary>
    /// Start must run before InitiateFloor or InitiateSingleFloor, because it creates the lists
    /// they fill and the xTop bound used for title placement.
    /// </summary>
    void Start()
    {
        guidanceTapes = new List<GameObject>[2];
        guidanceTapes[0] = new List<GameObject>();
        guidanceTapes[1] = new List<GameObject>();
        textCubes = new List<GameObject>[2];
        textCubes[0] = new List<GameObject>();
        textCubes[1] = new List<GameObject>();
        // Inside these strings the character 'n' is read by SpawnMessageString as a line break,
        // not as an escape sequence.
        messages = new List<OnScreenMessage>()
        {
            new OnScreenMessage("拾起闪烁的字块"),
            new OnScreenMessage("贴到闪烁的胶带上"),
            new OnScreenMessage("恭喜获得新技能！n继续完成这首诗吧"),
            new OnScreenMessage("本挑战已完成n如需重开n可在右下角设置中n清除记录"),
            new OnScreenMessage("轻松模式"),
            new OnScreenMessage("取得新成就！n请在单鹅菜单中查看"),

        };
        Vector3 cornerPosition;
        // ScreenToWorldPoint uses the camera's height as depth, so each edge point lands on the
        // plane at world y 0 below the camera. The wall is then raised to y 50 at that X/Z.
        cornerPosition = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height / 2, Camera.main.transform.position.y));
        cornerPosition = new Vector3(cornerPosition.x, 50, cornerPosition.z);
        leftWall.transform.position = cornerPosition;
        // The bound sits inward from the wall by half the wall's Z scale plus 1.3, so a cube
        // centre at the bound just touches the wall face.
        zLeft = cornerPosition.z + leftWall.transform.localScale.z / 2f + 1.3f;

        cornerPosition = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height / 2, Camera.main.transform.position.y));
        cornerPosition = new Vector3(cornerPosition.x, 50, cornerPosition.z);
        rightWall.transform.position = cornerPosition;
        // This is mirrored from zLeft: the offset is subtracted, so the bound moves inward from
        // the right edge. The half-thickness comes from leftWall's scale.
        zRight = cornerPosition.z - leftWall.transform.localScale.z / 2f - 1.3f;

        cornerPosition = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height, Camera.main.transform.position.y));
        cornerPosition = new Vector3(cornerPosition.x, 50, cornerPosition.z);
        topWall.transform.position = cornerPosition;
        // The top and bottom bounds use each wall's Z scale as its thickness, so these walls must
        // be rotated so their local Z points along world X.
        xTop = cornerPosition.x + topWall.transform.localScale.z / 2f + 1.3f;

        cornerPosition = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, 0, Camera.main.transform.position.y));
        cornerPosition = new Vector3(cornerPosition.x, 50, cornerPosition.z);
        bottomWall.transform.position = cornerPosition;
        xBottom = cornerPosition.x - bottomWall.transform.localScale.z / 2f - 1.3f;

        spawnHeight = Camera.main.transform.position.y / 2f;
    }

    /// <summary>
    /// Takes a whole number of seconds to wait before the message's cubes jump away. With 0 the
    /// removal starts at once, after any spawn in progress finishes.
    /// </summary>
    public void DeleteMessage(OnScreenMessage messageToDelete, int wait)
    {
        StartCoroutine(JumpAndDisappear(messageToDelete, wait));
    }

    /// <summary>
    /// Spells the message one cube per character, 0.1 s apart. The caller must already have set
    /// isSpawning, which is cleared here at the end together with setting isOn.
    /// </summary>
    IEnumerator SpawnMessageString(OnScreenMessage messageToSpawn, float z)
    {
        float currentZ = z;
        float currentX = messageCubeX;
        // If an earlier removal is still throwing cubes, wait for it, checking every 0.2 s, so the
        // two coroutines never touch messageCubes together.
        while (messageToSpawn.isDeleting)
        {
            yield return new WaitForSeconds(0.2f);
        }

        foreach (char c in messageToSpawn.message)
        {
            GameObject g;
            // A line break resets Z to the start and steps X by kerning + 0.1. Example: "ABnC"
            // with kerning 3, X 0 and z -10 places A at (0,h,-10), B at (0,h,-7) and C at
            // (3.1,h,-10).
            if (c == 'n')
            {
                currentX += messageCubeKerning + 0.1f;
                currentZ = z;
            }
            else{
                g = Instantiate(messageCubePrefab, new Vector3(currentX, messageCubeHeight, currentZ), Quaternion.Euler(0, 0, 0));
                g.GetComponentInChildren<TMPro.TextMeshPro>().text = c.ToString();
                messageToSpawn.messageCubes.Add(g);
                currentZ += messageCubeKerning;
                yield return new WaitForSeconds(0.1f);
            }
            
        }

        messageToSpawn.isSpawning = false;
        messageToSpawn.isOn = true;
    }

    /// <summary>
    /// Waits the given delay, then until any spawn in progress finishes. It kicks every cube upward
    /// with a 450 impulse, 0.06 s apart, and destroys them all 0.06 s after the last kick.
    /// </summary>
    IEnumerator JumpAndDisappear(OnScreenMessage messageToDelete, int wait)
    {
        yield return new WaitForSeconds(wait);
        while (messageToDelete.isSpawning)
        {
            yield return new WaitForSeconds(0.2f);
        }

        // With no cubes (the message was never shown, or was already removed) this only resets the
        // flags below, so calling it on any message is harmless to the list.
        if(messageToDelete.messageCubes.Count != 0){
            messageToDelete.isDeleting = true;
        
            foreach(GameObject g in messageToDelete.messageCubes)
            {
                // The message cubes float while kinematic. Turning physics on and clearing
                // isFloating lets the impulse carry them off screen.
                g.GetComponent<Rigidbody>().isKinematic = false;
                g.GetComponent<MessageCubeController>().isFloating = false;
                g.GetComponent<Rigidbody>().AddForce(new Vector3(0, 450, 0), ForceMode.Impulse);
                yield return new WaitForSeconds(0.06f);
            }

            // Destroy only queues removal, so clearing the list right after it still lets the
            // objects go. The cleared list lets the same message be spawned again.
            foreach(GameObject g in messageToDelete.messageCubes)
            {
                Destroy(g);
            }
            messageToDelete.messageCubes.Clear();
        }
        
        messageToDelete.isDeleting = false;
        messageToDelete.isOn = false;
    }

    /// <summary>
    /// Does nothing if the message is already shown or still spawning. Otherwise it spawns it at
    /// the given Z and removes every other message. A nonzero wait also schedules this message's
    /// own removal after that many seconds; with 0 it stays until something deletes it.
    /// </summary>
    public void ShowMessage(int index, float z, int wait)
    {
        if(!messages[index].isOn && !messages[index].isSpawning)
        {
            messages[index].isSpawning = true;
            StartCoroutine(SpawnMessageString(messages[index], z));
            // This removal waits while isSpawning is true, so a short wait still lets the full
            // message appear before it jumps away.
            if(wait!=0) StartCoroutine(JumpAndDisappear(messages[index], wait));
            for(int i = 0; i<messages.Count; i++)
            {
                // Removal of the others waits until any spawn of theirs finishes. An earlier
                // message still spelling itself is therefore taken down only once it is complete.
                if(i!=index) DeleteMessage(messages[i], 0);
            }
        }      
    }

    public void ResetMessages()
    {
        foreach(OnScreenMessage m in messages)
        {
            DeleteMessage(m, 0);
        }
    }
    /// <summary>
    /// Works only on player 0. It lights the next tape that has not been taped, plus every unfixed
    /// cube carrying that tape's character (several if the character repeats), then moves the index
    /// past that tape. There is no bounds check, so an untaped tape must remain at or after
    /// tutorialTapeIndex.
    /// </summary>
    public void ShowNextTutorialWord()
    {
        CubeController2 cubeController;
        TapeController tapeController;
        tapeController = guidanceTapes[0][tutorialTapeIndex].GetComponent<TapeController>();
        while (tapeController.isTaped)  
        {
            tutorialTapeIndex++;
            tapeController = guidanceTapes[0][tutorialTapeIndex].GetComponent<TapeController>();
        } // 已经用掉的胶带跳过
        tapeController.StartShining();
        foreach (GameObject g in textCubes[0])
        {
            cubeController = g.GetComponent<CubeController2>();
            if (cubeController.charOnCube == tapeController.correctChar
                 && !cubeController.isFixed)
            {
                cubeController.StartShining();
                shiningCubeControllers.Add(cubeController);
            }
        }

        tutorialTapeIndex++;
    }

    /// <summary>
    /// True when no text tape on the side is left untaped. An empty tape list therefore counts as
    /// won.
    /// </summary>
    public bool WinningTest(int side)
    {
        TapeController tapeController;
        foreach (GameObject g in guidanceTapes[side])
        {
            tapeController = g.GetComponent<TapeController>();
            if (tapeController.isText && !tapeController.isTaped)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Finishes the side's board in two passes. The first settles cubes already fixed onto their
    /// own tapes by serial number and marks those tapes used. Only then does the second give each
    /// remaining cube the first unused tape with its character, so a correctly placed cube's tape
    /// can't be handed to a duplicate character.
    /// </summary>
    public void Solve(int side)
    {
        CubeController2 cubeController;
        Vector3 position;

        foreach (GameObject cube in textCubes[side])
        {
            cubeController = cube.GetComponent<CubeController2>();

            if (cubeController.isFixed && !cubeController.isSolvedCube)
            {
                int tapeNo = cubeController.tapeNumber;
                foreach (GameObject tape in guidanceTapes[side])
                {
                    TapeController tapeController = tape.GetComponent<TapeController>();
                    if (tapeController.serialNumber == tapeNo)
                    {
                        tapeController.isUsed = true;
                        cubeController.isSolvedCube = true;
                        cubeController.doNotDrag = true;

                        // Hiding the tape and disabling its collider leaves the cube as the only
                        // visible, clickable object at that spot.
                        tape.GetComponent<MeshRenderer>().forceRenderingOff = true;
                        tape.GetComponent<BoxCollider>().enabled = false;

                        // The target height is half the cube's width, so the cube rests on the
                        // floor instead of at tapedHeight.
                        position = new Vector3(tape.transform.position.x, cubeController.width / 2f, tape.transform.position.z);
                        cubeController.SlowMoveTo(position);
                        break;
                    }
                }
            }
        }

        // Each cube claims at most one tape because of the break, and a tape claimed here or in
        // the first pass is skipped through isUsed. Cubes with no free matching tape stay where
        // they are.
        foreach (GameObject cube in textCubes[side])
        {
            cubeController = cube.GetComponent<CubeController2>();
            
            foreach (GameObject tape in guidanceTapes[side])
            {
                TapeController tapeController = tape.GetComponent<TapeController>();
                if (tapeController.correctChar == cubeController.charOnCube
                            && !tapeController.isUsed && !cubeController.isSolvedCube)
                {
                    tapeController.isUsed = true;
                    cubeController.isSolvedCube = true;
                    cubeController.isFixed = true;
                    cubeController.doNotDrag = true;

                    tape.GetComponent<MeshRenderer>().forceRenderingOff = true;
                    tape.GetComponent<BoxCollider>().enabled = false;

                    cube.GetComponent<MeshRenderer>().material.color = cubeController.colorForCorrectCube;
                    position = new Vector3(tape.transform.position.x, cubeController.width / 2f, tape.transform.position.z);
                    cubeController.SlowMoveTo(position);

                    break;
                }
            }
        }


    }

    /// <summary>
    /// Snaps every cube tagged with this sentence number onto the tape its tapeNumber names, at
    /// tapedHeight. Unlike Solve it does not mark those tapes used. A win check follows, so
    /// clearing the last open sentence finishes and solves the side.
    /// </summary>
    public void ClearSentence(int sentenceNumberToClear, int side)
    {
        CubeController2 cubeController;
        Vector3 position;
        int tapeNo;
        foreach (GameObject cube in textCubes[side])
        {
            cubeController = cube.GetComponent<CubeController2>();
            if (cubeController.sentenceNumber == sentenceNumberToClear)
            {
                tapeNo = cubeController.tapeNumber;
                foreach (GameObject tape in guidanceTapes[side])
                {
                    if (tape.GetComponent<TapeController>().serialNumber == tapeNo)
                    {
                        tape.GetComponent<MeshRenderer>().forceRenderingOff = true;
                        tape.GetComponent<BoxCollider>().enabled = false;
                        position = new Vector3(tape.transform.position.x, cubeController.tapedHeight, tape.transform.position.z);
                        cubeController.SlowMoveTo(position);
                        break;
                    }
                }
            }
        }

        if (WinningTest(side))
        {
            gameManager.player[side].hasFinished = true;
            Solve(side);
        }
    }

    /// <summary>
    /// Helps a whole sentence. First it snaps cubes already belonging to it onto their tapes and
    /// flags those tapes as matched. If every tape of the sentence was matched, it recurses into
    /// the next sentence instead. Finally it throws free matching cubes onto the sentence's
    /// remaining unused tapes, counting each as a helped word.
    /// </summary>
    public void ShowSentence(int side, int sentenceNumberToClear)
    {
        CubeController2 cubeController;
        TapeController tapeController;
        Vector3 position;
        bool allSolved = true;

        foreach (GameObject cube in textCubes[side])
        {
            cubeController = cube.GetComponent<CubeController2>();

            if (cubeController.sentenceNumber == sentenceNumberToClear)
            {
                foreach (GameObject tape in guidanceTapes[side])
                {
                    tapeController = tape.GetComponent<TapeController>();
                    if (tapeController.serialNumber == cubeController.tapeNumber)
                    {
                        tapeController.isUsed = true;

                        tape.GetComponent<MeshRenderer>().forceRenderingOff = true;
                        tape.GetComponent<BoxCollider>().enabled = false;

                        position = new Vector3(tape.transform.position.x, cubeController.tapedHeight, tape.transform.position.z);
                        cubeController.SlowMoveTo(position);
                        tapeController.foundMatchInShowSentence = true;
                        break;
                    }
                }
            }
        }

        // A tape with this sentence number and no cube snapped to it means the sentence still has
        // gaps, so the recursion below is skipped.
        foreach (GameObject tape in guidanceTapes[side])
        {
            tapeController = tape.GetComponent<TapeController>();
            if (tapeController.sentenceNumber == sentenceNumberToClear
                        && !tapeController.foundMatchInShowSentence)
            {
                allSolved = false;
            }
        }

        // The pre-increment also changes this call's local value. The helping pass below then runs
        // on the next sentence as well, after the recursive call has already handled it. Example:
        // with sentences 0 and 1 complete, ShowSentence(s,0) recurses to 1, then to 2, which gets
        // helped.
        if (allSolved && sentenceNumberToClear < numberOfSentences[side] - 1)
        {
            ShowSentence(side, ++sentenceNumberToClear);
        }

        foreach (GameObject cube in textCubes[side])
        {
            cubeController = cube.GetComponent<CubeController2>();
            foreach (GameObject tape in guidanceTapes[side])
            {
                tapeController = tape.GetComponent<TapeController>();
                // A cube takes the first tape in the sentence with its character that is still
                // unused, provided the cube is not already fixed. The break keeps it to one tape
                // per cube.
                if (tapeController.sentenceNumber == sentenceNumberToClear
                                && tapeController.correctChar == cubeController.charOnCube
                                && !tapeController.isUsed && !cubeController.isFixed)
                {
                    tapeController.isTaped = true;
                    tapeController.isUsed = true;
                    cubeController.isFixed = true;
                    // Copying the tape's serial and sentence numbers onto the cube lets
                    // ClearSentence, ShowWord and Solve later find this tape from the cube.
                    cubeController.tapeNumber = tapeController.serialNumber;
                    cubeController.sentenceNumber = tapeController.sentenceNumber;

                    tape.GetComponent<MeshRenderer>().forceRenderingOff = true;
                    tape.GetComponent<BoxCollider>().enabled = false;

                    cube.GetComponent<MeshRenderer>().material.color = cubeController.colorForCorrectCube;
                    position = new Vector3(tape.transform.position.x, cubeController.tapedHeight, tape.transform.position.z);
                    // Jump takes the two help force bounds and the target spot, unlike the
                    // SlowMoveTo used for cubes already in place.
                    cubeController.Jump(helpJumpLow, helpJumpHigh, position);
                    gameManager.player[side].wordHelped++;
                    break;
                }
            }
        }

        if (WinningTest(side))
        {
            gameManager.player[side].hasFinished = true;
            Solve(side);
        }
    }

    // when a cube is helped onto its tape, return the serial number of its sentence;
    // when the last sentence is reached and its cube is already fixed, return -1;
    // when there's no cube available, return -2;
    public int ShowWord(int side, int sentenceNumberToClear)
    {
        CubeController2 cubeController;
        TapeController tapeController;
        Vector3 position;

        // Only the first tape whose sentenceNumber matches is checked, because the break follows
        // its inner loop. If a fixed cube already sits on that tape, the sentence counts as
        // started and the call moves on to the next sentence. Example: with 4 sentences, a filled
        // first tape in sentence 3 returns -1.
        foreach (GameObject tape in guidanceTapes[side])
        {
            tapeController = tape.GetComponent<TapeController>();
            if (tapeController.sentenceNumber == sentenceNumberToClear)
            {
                foreach (GameObject cube in textCubes[side])
                {
                    cubeController = cube.GetComponent<CubeController2>();

                    if (cubeController.isFixed && cubeController.tapeNumber == tapeController.serialNumber)
                    {
                        tape.GetComponent<MeshRenderer>().forceRenderingOff = true;
                        tape.GetComponent<BoxCollider>().enabled = false;

                        position = new Vector3(tape.transform.position.x, cubeController.tapedHeight, tape.transform.position.z);
                        cubeController.SlowMoveTo(position);
                        
                        if (sentenceNumberToClear < numberOfSentences[side] - 1)
                        {
                            return ShowWord(side, ++sentenceNumberToClear);
                        }
                        else
                            return -1;
                    }
                }
                break;
            }
        }

        // The same first tape of the sentence is the only help target. It must be unused, and some
        // unfixed cube must carry its character; the first such cube in textCubes wins. Otherwise
        // the break leads straight to returning -2.
        foreach (GameObject tape in guidanceTapes[side])
        {
            tapeController = tape.GetComponent<TapeController>();
            if (tapeController.sentenceNumber == sentenceNumberToClear)
            {
                foreach (GameObject cube in textCubes[side])
                {
                    cubeController = cube.GetComponent<CubeController2>();
                    if (cubeController.charOnCube == tapeController.correctChar
                                && !tapeController.isUsed && !cubeController.isFixed)
                    {
                        tapeController.isUsed = true;
                        cubeController.isFixed = true;
                        cubeController.tapeNumber = tapeController.serialNumber;
                        cubeController.sentenceNumber = tapeController.sentenceNumber;
                        cubeController.doNotDrag = true;
                        tapeController.isTaped = true;

                        tape.GetComponent<MeshRenderer>().forceRenderingOff = true;
                        tape.GetComponent<BoxCollider>().enabled = false;

                        cube.GetComponent<MeshRenderer>().material.color = cubeController.colorForCorrectCube;
                        position = new Vector3(tape.transform.position.x, cubeController.tapedHeight, tape.transform.position.z);

                        // The tutorial may have left the cube shining, so it is stopped before the
                        // jump.
                        if(cubeController.isShining) cubeController.StopShining();
                        cubeController.Jump(helpJumpLow, helpJumpHigh, position);

                        gameManager.player[side].wordHelped++;

                        // Helping the last missing character can complete the board, so the win
                        // check runs before returning.
                        if (WinningTest(side))
                        {
                            gameManager.player[side].hasFinished = true;
                            Solve(side);
                        }

                        return sentenceNumberToClear;
                    }
                }
                break;
            }
        }
        return -2;
    }

    

    /// <summary>
    /// Two-player setup. Each poem must be at most 32 characters and a four-sentence quatrain of
    /// five or seven characters per line. Player 0's tapes start at (5, 9) and player 1's mirror
    /// them at (-5, -9). Seven-character lines use a 3.5 row step instead of 5 to fit the same
    /// width. A side matching neither case gets no tapes but is still passed to SpawnTextCubes.
    /// </summary>
    public void InitiateFloor(int poemNo, int poemNo1)
    {
        int sentenceLength = 0;
        int longestTextLength = 0;
        Vector3 firstTapePosition = new Vector3(0, 0, 0);
        int size = 1;

        currentPoem = new Poem[2];
        numberOfSentences = new int[2];

        currentPoem[0] = poemController.poems[poemNo];
        currentPoem[1] = poemController.poems[poemNo1];
        if(currentPoem[0].text.Length > 32 || currentPoem[1].text.Length > 32) {
            Debug.Log("Poem length overflew : (");
            return;
        }

        for (int i = 0; i < 2; i++)
        {
            for (int k = 0; k < currentPoem[i].text.Length; k++)
            {
                // Only '。' and '，' end a sentence. '-' counts toward the sentence length, and it
                // gets a spacing gap instead of a tape in SpawnTextTapes.
                if (currentPoem[i].text[k] == '。' || currentPoem[i].text[k] == '，')
                {
                    // sentenceLength and longestTextLength are not reset between the two poems, so
                    // any trailing count from the first poem carries into the second.
                    if (sentenceLength > longestTextLength)
                    {
                        longestTextLength = sentenceLength;
                    }
                    sentenceLength = 0;
                    numberOfSentences[i]++;
                }
                else
                {
                    sentenceLength++;
                }

            }
            gameManager.player[i].numberOfSentences = numberOfSentences[i];
            if (currentPoem[i].yan == YanEnum.五 && numberOfSentences[i] == 4)
            {
                Debug.Log(string.Format("Player {0} 5绝： {1} by {2} from {3} (level {4})", i, currentPoem[i].title, currentPoem[i].poet, currentPoem[i].dynasty, currentPoem[i].level));
                if(i == 0)
                {
                    SpawnTextTapes(new Vector3(5, 0.05f, 9), 6, 5, true, size, i);
                }
                else{    // for player 1
                    SpawnTextTapes(new Vector3(-5, 0.05f, -9), 6, 5, true, size, i);
                }
            }
            else if (currentPoem[i].yan == YanEnum.七 && numberOfSentences[i] == 4)
            {
                Debug.Log(string.Format("Plyer {0} 7绝： {1} by {2} from {3} (level {4})", i, currentPoem[i].title, currentPoem[i].poet, currentPoem[i].dynasty, currentPoem[i].level));
                if(i == 0)
                {
                    SpawnTextTapes(new Vector3(5, 0.05f, 9), 6, 7f / 2, true, size, i);
                }
                else{    // for player 1
                    SpawnTextTapes(new Vector3(-5, 0.05f, -9), 6, 7f / 2, true, size, i);
                }
            }
            else
            {
                Debug.Log("Database error:(side " + i + ") two-player mode only supports 绝句. or equivalent");
            }

        }

        StartCoroutine(SpawnTextCubes());
    }

    // can no longer support every poem...
    public void InitiateSingleFloor(int poemNo)
    {
        int sentenceLength = 0;
        int longestTextLength = 0;
        int ShortestTextLength = 20;
        Vector3 firstTapePosition = new Vector3(0, 0, 0);
        int size;

        currentPoem = new Poem[2];
        numberOfSentences = new int[2];


        currentPoem[0] = poemController.poems[poemNo];
        tutorialTapeIndex = 0;
        shiningCubeControllers.Clear();


        for (int k = 0; k < currentPoem[0].text.Length; k++)
        {
            if (currentPoem[0].text[k] == '。' || currentPoem[0].text[k] == '，')
            {
                if (sentenceLength > longestTextLength)
                {
                    longestTextLength = sentenceLength;
                }
                if(sentenceLength < ShortestTextLength)
                    ShortestTextLength = sentenceLength;
                sentenceLength = 0;
                numberOfSentences[0]++;
            }
            else
            {
                sentenceLength++;
            }

        }

        gameManager.player[0].numberOfSentences = numberOfSentences[0];
        if (currentPoem[0].yan == YanEnum.五 && numberOfSentences[0] == 4)
        {
            SpawnTextTapes(new Vector3(0.7f, 0.05f, 9), 6, 5, true, 0, 0);
            // The title X is the midpoint of the first tape X and xTop. Example: with xTop at -30,
            // (0.7 + -30) / 2 = -14.65.
            gameManager.poemTitleSingleCanvas.transform.position = new Vector3((0.7f + xTop) / 2, 0.1f, 0);
            gameManager.poemTitleSingleText.fontSize = 20;
        }
        else if (currentPoem[0].yan == YanEnum.七 && numberOfSentences[0] == 4 && longestTextLength == 7)
        {
            SpawnTextTapes(new Vector3(-3.8f, 0.05f, 9), 6, 4.5f, true, 0, 0);
            gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-3.8f + xTop) / 2, 0.1f, 0);
            gameManager.poemTitleSingleText.fontSize = 20;
        }
        else if (currentPoem[0].yan == YanEnum.七 && numberOfSentences[0] == 4 && longestTextLength == 10)
        {
            SpawnTextTapes(new Vector3(-12.8f, 0.05f, 9), 6, 4.5f, true, 0, 0);
            gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-12.8f + xTop) / 2, 0.1f, 0);
            gameManager.poemTitleSingleText.fontSize = 20;
        }
        else if(currentPoem[0].text.Length < 37 && numberOfSentences[0] == 4){
            float collumWidth = 4;
            Vector3 firstPosition = new Vector3(24 - (longestTextLength - 1) * collumWidth, 0.05f, 9);
            SpawnTextTapes(firstPosition, 6, collumWidth, true, 0, 0);
            gameManager.poemTitleSingleCanvas.transform.position = new Vector3((firstPosition.x + 2 + xTop) / 2, 0.1f, 0);
            gameManager.poemTitleSingleText.fontSize = 20;
        }
        else if (currentPoem[0].text.Length < 37 && (numberOfSentences[0] == 6 || numberOfSentences[0] == 5) && ShortestTextLength > 4)
        {
            // The row step shrinks as sentences grow, so the layout spans about 45 units. Example:
            // longest 5 gives 45 / (5 * 1.8) = 5.
            SpawnTextTapes(new Vector3(-21f, 0.05f, 7.44f), 7.44f, 45f / (longestTextLength * 1.8f), false, 0, 0);
            gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-24f + xTop) / 2, 0.1f, 0);
            gameManager.poemTitleSingleText.fontSize = 20;
        }
        else if (currentPoem[0].yan == YanEnum.五 && numberOfSentences[0] == 10)
        {
            // The same fit-to-width rule over about 35.57 units. Example: longest 5 gives 35.57 /
            // 9 ≈ 3.95.
            SpawnTextTapes(new Vector3(-10.47f, 0.05f, 10.25f), 5.125f, 35.57f / (longestTextLength * 1.8f), false, 0, 0);
            gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-10.47f + xTop) / 2, 0.1f, 0);
            gameManager.poemTitleSingleText.fontSize = 20;
        }
        else if (currentPoem[0].yan == YanEnum.五 && (numberOfSentences[0] == 8 || numberOfSentences[0] == 7))
        {
            SpawnTextTapes(new Vector3(-13.6f, 0.05f, 9), 6, 4.1120005f, false, 1, 0);
            gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-13.6f + xTop) / 2, 0.1f, 0);
            gameManager.poemTitleSingleText.fontSize = 17;
        }
        else if ((currentPoem[0].yan == YanEnum.七 || longestTextLength == 7) && numberOfSentences[0] == 8 && currentPoem[0].text.Length < 65)
        {
            SpawnTextTapes(new Vector3(-17.27f, 0.05f, 9.33f), 6.22f, 3.1814816f, false, 1, 0);
            gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-19f + xTop) / 2, 0.1f, 0);
            gameManager.poemTitleSingleText.fontSize = 17;
        }
        else if(numberOfSentences[0] == 2 && longestTextLength == 8)
        {
            SpawnTextTapes(new Vector3(-6.8f, 0.05f, 5), 10, 4.5f, true, 0, 0);
            gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-3.8f + xTop) / 2, 0.1f, 0);
            gameManager.poemTitleSingleText.fontSize = 20;
        }
        else if(currentPoem[0].text.Length < 107){
            //这里两句4行以上是用横排为主的办法
            if(numberOfSentences[0] > 20) {
                Debug.Log("I'll work on this too long situcation with horizontal lineups in the future.");
                return;
            }
            switch(numberOfSentences[0]){
                case 2 :
                    Debug.Log("Haven't worked on 2 sentences yet.");
                    break;
                case 3 :
                    if(longestTextLength == 8 && ShortestTextLength == 7){
                        SpawnTextTapes(new Vector3(-6.8f, 0.05f, 7), 7, 4.5f, true, 0, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-6.8f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 20;
                    }
                    break;
                case 4 :
                    if(longestTextLength < 12){
                        SpawnTextTapes(new Vector3(-11, 0.05f, 9), 6, 4f, true, 0, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-14 + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 20;
                    }
                    
                    break;
                case 5 :
                    if(longestTextLength == 7){
                        SpawnTextTapes(new Vector3(-3.8f, 0.05f, 11), 5.5f, 4.5f, true, 0, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-3.8f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 20;
                    }else if(longestTextLength == 9){
                        SpawnTextTapes(new Vector3(-10.8f, 0.05f, 11), 5.5f, 4.5f, true, 0, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-10.8f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 20;
                    }else if(longestTextLength == 10){
                        SpawnTextTapes(new Vector3(-12.8f, 0.05f, 11), 5.5f, 4.5f, true, 0, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-12.8f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 20;
                    }
                    break;
                case 6 :
                    if(currentPoem[0].style != StyleEnum.词 && longestTextLength > 6 && longestTextLength < 9){      
                        SpawnTextTapes(new Vector3(-19.3f, 0.05f, 7.44f), 7.44f, 3.3f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-22 + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }else if(currentPoem[0].style != StyleEnum.词 && longestTextLength == 5 && ShortestTextLength == 5){
                        // The step spreads the five characters over 40.6 units: 40.6 / (5 - 1) =
                        // 10.15 between tapes.
                        SpawnTextTapes(new Vector3(-18.3f, 0.05f, 6f), 6f, 40.6f / (longestTextLength - 1), false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-18.3f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }else if(currentPoem[0].style == StyleEnum.词){
                        SpawnTextTapes(new Vector3(-16.74f, 0.05f, 9.33f), 6.22f, 3.1814816f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-16.74f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    else if(ShortestTextLength == 4 && longestTextLength == 5){
                        SpawnTextTapes(new Vector3(-14f, 0.05f, 7.44f), 7.44f, 4.3f, false, 0, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-18f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 20;
                    }
                    else{      //从李白的《早发白帝城（其二）》观察看见的。
                        Debug.Log("Still working on this..");
                        return;
                    }
                    break;
                case 7 :
                    // This check is separate from the if/else chain below, but only one of the
                    // lengths 9, 7 and 4 can hold, so at most one layout is laid.
                    if(longestTextLength == 9){
                        SpawnTextTapes(new Vector3(-24.27f, 0.05f, 9.33f), 6.22f, 3.1f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-28f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    if(longestTextLength == 7){      //我也不知道7个开头的词啥玩意啊
                        SpawnTextTapes(new Vector3(-17.27f, 0.05f, 9.33f), 6.22f, 3.1814816f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-19f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    else if(longestTextLength == 4 && ShortestTextLength == 4){
                        SpawnTextTapes(new Vector3(-7.6f, 0.05f, 9), 6, 4.1120005f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-9f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    break;
                case 8 :
                    if(longestTextLength == 9 && ShortestTextLength == 7 && currentPoem[0].text.Length <= 66){
                        SpawnTextTapes(new Vector3(-22, 0.05f, 9.33f), 6.22f, 3.1f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-25 + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    else if(longestTextLength == 9 && ShortestTextLength == 7 && currentPoem[0].text.Length > 66){
                        SpawnTextTapes(new Vector3(-26.27f, 0.05f, 9.33f), 6.22f, 3.1f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-29.5f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }else if(longestTextLength == 10 && ShortestTextLength == 7){
                        SpawnTextTapes(new Vector3(-24.27f, 0.05f, 9.33f), 6.22f, 3.1f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-28f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }else if(longestTextLength == 11 && ShortestTextLength == 5){
                        SpawnTextTapes(new Vector3(-23.27f, 0.05f, 9.33f), 6.22f, 3.1f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-28f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    else if(longestTextLength == 9 && ShortestTextLength == 4){
                        SpawnTextTapes(new Vector3(-15f, 0.05f, 10f), 5f, 3.5f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-19f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    else if(longestTextLength == 4 && ShortestTextLength == 4){
                        SpawnTextTapes(new Vector3(-7.6f, 0.05f, 9), 6, 4.1120005f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-9f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    else if(longestTextLength == 6 && ShortestTextLength == 4){
                        SpawnTextTapes(new Vector3(-13.6f, 0.05f, 9), 6, 4.1120005f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-15f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    else if(longestTextLength > 11 && longestTextLength < 13){
                        //通常情况 陆游的《游山西村》在长度>22后，4列，每列长度9-12的情况
                        Debug.Log("4 collums long poem's oridnary situation of collum height between 10 and 12.");
                        // Fits the sentence into about 41.12 units. Example: longest 12 gives
                        // 41.12 / 11 ≈ 3.74.
                        SpawnTextTapes(new Vector3(-15.6f, 0.05f, 7.5f), 5, 41.120003f / (longestTextLength - 1), false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-15.6f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    else Debug.Log("Still working on formation for this super long (" + longestTextLength + "-word-sentence) poem.");
                    break;
                case 9 :
                    if(longestTextLength == 7) {
                        SpawnTextTapes(new Vector3(-22, 0.05f, 10f), 5, 3.5f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-25 + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    else if(longestTextLength == 5 && ShortestTextLength == 4){
                        SpawnTextTapes(new Vector3(-16.27f, 0.05f, 9.33f), 6.22f, 3.5f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-18f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    else if(longestTextLength == 4 && ShortestTextLength == 4){
                        SpawnTextTapes(new Vector3(-18f, 0.05f, 7.44f), 7.44f, 3.6f, false, 0, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-22 + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 20;
                    }
                    else if(longestTextLength == 6 && ShortestTextLength == 2){
                        SpawnTextTapes(new Vector3(-21f, 0.05f, 7.44f), 7.44f, 3.6f, false, 0, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-23f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 20;
                    }
                    break;
                case 10 :
                    if(longestTextLength == 7) {
                        SpawnTextTapes(new Vector3(-17.27f, 0.05f, 10f), 5, 3.1814816f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-19f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    else if(longestTextLength == 9) {
                        SpawnTextTapes(new Vector3(-22.27f, 0.05f, 10f), 5, 3.1814816f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-26f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    else if(longestTextLength == 4 && ShortestTextLength == 3){
                        SpawnTextTapes(new Vector3(-13.82f, 0.05f, 9.33f), 6.22f, 3.3f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-17f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    break;
                case 11 : 
                case 12 : 
                    if(longestTextLength == 4 && ShortestTextLength == 4){         //最短的都排不进去了……
                        SpawnTextTapes(new Vector3(-13.82f, 0.05f, 9.33f), 6.22f, 3.3f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-17f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    else if(longestTextLength == 5 && (ShortestTextLength == 5 || ShortestTextLength == 3)) {
                        SpawnTextTapes(new Vector3(-21.82f, 0.05f, 9.33f), 6.22f, 3.2f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-26f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    else if(longestTextLength == 5 && ShortestTextLength == 4){
                        SpawnTextTapes(new Vector3(-15.82f, 0.05f, 9.33f), 6.22f, 3.3f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-18f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    else if(longestTextLength == 7 && ShortestTextLength == 7){
                        SpawnTextTapes(new Vector3(-26.82f, 0.05f, 9.33f), 6.22f, 2.68f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-31f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    else if(longestTextLength == 10 && ShortestTextLength == 7){
                        SpawnTextTapes(new Vector3(-25.5f, 0.05f, 11.4f), 5.7f, 3.3f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-28f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    else if(longestTextLength == 7 && ShortestTextLength == 5){
                        SpawnTextTapes(new Vector3(-21.82f, 0.05f, 10f), 5f, 3.2f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-26f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    else
                    {
                        return;
                    }
                    break;
                case 14 : 
                case 15 : 
                    if(longestTextLength == 4){
                        SpawnTextTapes(new Vector3(-22.27f, 0.05f, 9.33f), 6.22f, 3f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-26f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    else if(longestTextLength == 5){
                        SpawnTextTapes(new Vector3(-22.5f, 0.05f, 11.4f), 5.7f, 3.3f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-26f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    else if(longestTextLength == 7){
                        SpawnTextTapes(new Vector3(-17.27f, 0.05f, 12f), 4f, 3.1814816f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-19f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    break;
                case 16 : 
                    if(longestTextLength == 5 && ShortestTextLength == 4){
                        SpawnTextTapes(new Vector3(-23.5f, 0.05f, 9.33f), 6.22f, 2.95f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-27f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    else if(longestTextLength == 4 && ShortestTextLength == 4){
                        SpawnTextTapes(new Vector3(-20.5f, 0.05f, 9.33f), 6.22f, 2.95f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-24f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    }
                    break;
                case 18 :
                case 20 :
                    SpawnTextTapes(new Vector3(-24.5f, 0.05f, 11.4f), 5.7f, 3.2f, false, 1, 0);
                        gameManager.poemTitleSingleCanvas.transform.position = new Vector3((-27f + xTop) / 2, 0.1f, 0);
                        gameManager.poemTitleSingleText.fontSize = 17;
                    break;
                // Counts 13, 17 and 19 reach here, as do any others that aren't listed, and
                // nothing is spawned for them.
                default :
                    Debug.Log(string.Format("Still working on this {0}-sentence poem.", numberOfSentences[0]));
                    return;
            }

        }
        else
        {
            Debug.Log("Database error: text longer than 106 is not allowed!");
            return;
        }

        // Cube size follows text length on its own: under 37 characters gives size 0, and 37 to
        // 106 gives size 1. The last branch can't be reached after the 107 check above, but it
        // would stop before spawning.
        if(currentPoem[0].text.Length < 37) size = 0;
        else if(currentPoem[0].text.Length > 36 && currentPoem[0].text.Length < 107) size = 1;
        else{
            Debug.Log("Poem length overflew : (");
            return;
        }
        StartCoroutine(SpawnTextCubesSingle(size));
    }

    /// <summary>
    /// Spawns one cube per non-punctuation character of player 0's poem, in random order, one every
    /// wait1stHalf seconds. Each cube is dropped near the next tape in list order, not near the
    /// tape of its own character. Afterwards it activates the game, then may auto-solve or show
    /// messages, depending on game state flags.
    /// </summary>
    IEnumerator SpawnTextCubesSingle(int size)
    {
        // The array length is the text length minus the sentence count, which is the number of
        // characters that are not '。' or '，'. Only the side 0 row is used.
        int[][] wordUsed = { new int[currentPoem[0].text.Length - numberOfSentences[0]], new int[currentPoem[0].text.Length - numberOfSentences[0]] };

        //the index of tape in array to connect for each side
        int[] tapeIndex = new int[2];
        float wait1stHalf;
        // The per-cube delay shrinks with length so spawning takes a few seconds. Example: a
        // 24-character text waits 2.5 / 24 ≈ 0.104 s per cube, so 20 cubes take about 2.1 s.
        if(currentPoem[0].text.Length > 32)
            wait1stHalf = 4f / currentPoem[0].text.Length;     
        else
            wait1stHalf = 2.5f / currentPoem[0].text.Length;

        for (int i = 0; i < currentPoem[0].text.Length - numberOfSentences[0]; i++)
        {
            Vector3 position;
            char wordToSpawn;
            int iToRnd;
            bool repeated;
            int side = 0;
            do
            {
                // The int overload of Random.Range excludes its upper bound, so the last index is
                // never drawn. The loop ends only if enough undrawn non-punctuation indices remain
                // below it, one for every pass.
                iToRnd = Random.Range(0, currentPoem[side].text.Length - 1);
                wordToSpawn = currentPoem[side].text[iToRnd];
                repeated = false;
                if (wordToSpawn != '，' && wordToSpawn != '。')     //Non space-shared char
                {
                    for (int n = 0; n < i; n++)     //check if it's spawned
                    {
                        if (wordUsed[side][n] == iToRnd)
                        {
                            repeated = true;
                            break;
                        }
                    }
                }
                else
                {
                    repeated = true;
                }

            } while (repeated);

            wordUsed[side][i] = iToRnd;

            // A '-' still uses up a draw and a wordUsed slot, but gets no cube and does not
            // advance tapeIndex, since SpawnTextTapes lays no tape for it.
            if(wordToSpawn != '-')
            {
                // Scaling the tape's X by 1.3 and shifting it by -9 spreads cubes away from their
                // tapes. Example: a tape at x 10 gives x 4.
                float x = guidanceTapes[side][tapeIndex[side]].transform.position.x * 1.3f - 9f;
                float y = spawnHeight/2.472f;
                float z = guidanceTapes[side][tapeIndex[side]].transform.position.z + Random.Range(-1.5f, 1.5f);      
                position = new Vector3(x,y,z);
                // Any X outside the open range (xTop, xBottom) is replaced by a random X at least
                // 1 unit inside both bounds.
                if(position.x <= xTop || position.x >= xBottom)
                {
                    position = new Vector3(Random.Range(xTop + 1f, xBottom - 1f), position.y, position.z);
                }
                //the originally x representing the horizontal position of N visuallized column plus some random
                //so that collision between cubes won't pile them up like a tower
                textCubes[side].Add(cubeSpawner.SpawnCubeSingle(wordToSpawn, position, side, currentPoem[side].yan, size));
                tapeIndex[side]++;
            }

            yield return new WaitForSeconds(wait1stHalf);
        }
        spawnFinished = true;
        gameManager.gameIsActive = true;
        gameManager.SetControllButtonsAndGradeGeese(0, true);
        gameManager.TotalGameCountIncrement();
        // A challenge that is being repeated is solved at once and shows message 3 for 7 s.
        if (gameManager.isRepeatingChallenge)
        {
            gameManager.player[0].hasFinished = true;
            Solve(0);
            ShowMessage(3, -10, 7);
        }

        if (gameManager.isCheating)
        {
            ShowMessage(4, -10, 1);
        }
        // While the tutorial is on, the first target is lit and the help button hidden. Message 0
        // is shown with wait 0, so it stays until another message or a reset removes it. It also
        // removes messages 3 and 4 once they finish spawning.
        if (!gameManager.tutorialOff)
        {
            ShowNextTutorialWord();
            gameManager.p0HelpButton.SetActive(false);
            ShowMessage(0, -10, 0);
        }
    }

    /// <summary>
    /// Two-player spawn. The first phase alternates sides, one cube per side each 0.1 s, until each
    /// side has spawned half of its non-punctuation characters. The second phase spawns the rest
    /// for both sides. wordUsed is sized Length - 4, which assumes four sentences, as InitiateFloor
    /// requires.
    /// </summary>
    IEnumerator SpawnTextCubes()
    {

        int[][] wordUsed = { new int[currentPoem[0].text.Length - 4], new int[currentPoem[1].text.Length - 4] };

        //the index of tape in array to connect for each side
        int[] tapeIndex = new int[2];
        float wait1stHalf = 0.1f;
        float wait2ndHalf = 0.1f;
        int maxLength = currentPoem[0].text.Length > currentPoem[1].text.Length ? currentPoem[0].text.Length : currentPoem[1].text.Length;
        int minLength = currentPoem[0].text.Length < currentPoem[1].text.Length ? currentPoem[0].text.Length : currentPoem[1].text.Length;

        //if currentPoem[a].text.Length < currentPoem[b].text.Length then A    longerSide = b, shorterSide = a    else  longerSide = a, shorterSide = b

        //Spawn the first 8 words on both sides
        for (int i = 0; i < (maxLength - 4) / 2; i ++)
        {
            for (int side = 0; side < 2; side++)
            {
                // A side stops in the first phase once it reaches half its characters. Example: 20
                // characters on side 0 and 28 on side 1 give 10 and 14 cubes; the loop runs to 14.
                if (i < (currentPoem[side].text.Length - 4) / 2)
                {
                    Vector3 position;
                    char wordToSpawn;
                    int iToRnd;
                    bool repeated;
                    do
                    {
                        iToRnd = Random.Range(0, currentPoem[side].text.Length - 1);
                        wordToSpawn = currentPoem[side].text[iToRnd];
                        repeated = false;
                        if (wordToSpawn != '，' && wordToSpawn != '。')     //Non space-shared char
                        {
                            for (int n = 0; n < i; n++)     //check if it's already spawned in the first 8 words
                            {
                                if (wordUsed[side][n] == iToRnd)
                                {
                                    repeated = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            repeated = true;
                        }

                    } while (repeated);

                    wordUsed[side][i] = iToRnd;

                    if(wordToSpawn != '-'){
                        if (currentPoem[side].yan == YanEnum.五)
                        {
                            if (side == 0)
                            {
                                // With ints, Random.Range(-2, -1) can only return -2, so
                                // five-character cubes on side 0 drop exactly 2 units below the
                                // tape in both X and Z.
                                position = new Vector3(guidanceTapes[side][tapeIndex[side]].transform.position.x + Random.Range(-2,-1)
                                                               , spawnHeight,
                                                               guidanceTapes[side][tapeIndex[side]++].transform.position.z + Random.Range(-2,-1));
                                                               
                            }
                            else
                            {    // for player 1
                                position = new Vector3(guidanceTapes[side][tapeIndex[side]].transform.position.x + Random.Range(-2,-1),
                                                                spawnHeight,
                                                                guidanceTapes[side][tapeIndex[side]++].transform.position.z + Random.Range(2,1));       
                          
                            }
                        }
                        else
                        {
                            // Seven-character cubes keep the tape's X and get a random float Z
                            // offset from 0 to 3, dropping from the lower height.
                            position = new Vector3(guidanceTapes[side][tapeIndex[side]].transform.position.x,
                                                            spawnHeight/2.472f,
                                                            guidanceTapes[side][tapeIndex[side]++].transform.position.z + Random.Range(0,3f));
                        }

                        textCubes[side].Add(cubeSpawner.SpawnCubeMediumFor2(wordToSpawn, position, side, currentPoem[side].yan));
                        
                    }        
                    
                }
                
            }
            yield return new WaitForSeconds(wait1stHalf);
        }

        //Spawn the rest of words
        int longerSide, shorterSide;

        if(currentPoem[0].text.Length >= currentPoem[1].text.Length){
            longerSide = 0;
            shorterSide = 1;
        }else{
            longerSide = 1;
            shorterSide = 0;
        }

        // The longer side's wordUsed index is i plus half the length difference, so it continues
        // where its first phase stopped. Example: lengths 24 and 32 give offset 4. Starting at i
        // 10, the longer side fills indices 14 to 27 while i < 24, and the shorter side fills 10
        // to 19. Later passes only wait 0.1 s.
        for (int i = (minLength - 4) / 2; i < maxLength; i++)
        {
            yield return new WaitForSeconds(wait2ndHalf);

            if (i + (currentPoem[longerSide].text.Length - currentPoem[shorterSide].text.Length) / 2 < currentPoem[longerSide].text.Length - 4)
            {
                Vector3 position;
                char wordToSpawn;
                int iToRnd;
                bool repeated;
                do
                {
                    iToRnd = Random.Range(0, currentPoem[longerSide].text.Length - 1);
                    wordToSpawn = currentPoem[longerSide].text[iToRnd];
                    repeated = false;
                    if (wordToSpawn != '，' && wordToSpawn != '。')
                    {
                        for (int n = 0; n < i + (currentPoem[longerSide].text.Length - currentPoem[shorterSide].text.Length) / 2; n ++)     //check if it's already spawned in the first 8 words
                        {
                            if (wordUsed[longerSide][n] == iToRnd)
                            {
                                repeated = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        repeated = true;
                    }

                } while (repeated);

                wordUsed[longerSide][i + (currentPoem[longerSide].text.Length - currentPoem[shorterSide].text.Length) / 2] = iToRnd;

                if(wordToSpawn != '-'){
                    if (currentPoem[longerSide].yan == YanEnum.五)
                    {
                        position = new Vector3(guidanceTapes[longerSide][tapeIndex[longerSide]].transform.position.x + Random.Range(-2,-1),
                                            spawnHeight,
                                            guidanceTapes[longerSide][tapeIndex[longerSide]++].transform.position.z + Random.Range(-2,-1));
                    }
                    else
                    {
                        position = new Vector3(guidanceTapes[longerSide][tapeIndex[longerSide]].transform.position.x,
                                            spawnHeight/2.472f,
                                            guidanceTapes[longerSide][tapeIndex[longerSide]++].transform.position.z + Random.Range(0,3f));
                    }
                    textCubes[longerSide].Add(cubeSpawner.SpawnCubeMediumFor2(wordToSpawn, position, longerSide, currentPoem[longerSide].yan));
                }

            }
            // The shorter side's second half runs from where its first phase stopped, (length - 4)
            // / 2, up to length - 4.
            if (i < currentPoem[shorterSide].text.Length - 4 && i >= (currentPoem[shorterSide].text.Length - 4) / 2)
            {
                Vector3 position;
                char wordToSpawn;
                int iToRnd;
                bool repeated;
                do
                {
                    iToRnd = Random.Range(0, currentPoem[shorterSide].text.Length - 1);
                    wordToSpawn = currentPoem[shorterSide].text[iToRnd];
                    repeated = false;
                    if (wordToSpawn != '，' && wordToSpawn != '。')
                    {
                        for (int n = 0; n < i; n++)     //check if it's already spawned in the first 8 words
                        {
                            if (wordUsed[shorterSide][n] == iToRnd)
                            {
                                repeated = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        repeated = true;
                    }

                } while (repeated);

                wordUsed[shorterSide][i] = iToRnd;

                if(wordToSpawn != '-'){
                    if (currentPoem[shorterSide].yan == YanEnum.五)
                    {
                        position = new Vector3(guidanceTapes[shorterSide][tapeIndex[shorterSide]].transform.position.x + Random.Range(-2, -1),
                                             spawnHeight,
                                            guidanceTapes[shorterSide][tapeIndex[shorterSide]++].transform.position.z + Random.Range(-2, -1));
                    }
                    else
                    {
                        position = new Vector3(guidanceTapes[shorterSide][tapeIndex[shorterSide]].transform.position.x,
                                            spawnHeight/2.472f,
                                            guidanceTapes[shorterSide][tapeIndex[shorterSide]++].transform.position.z + Random.Range(0,3f));
                    }
                    textCubes[shorterSide].Add(cubeSpawner.SpawnCubeMediumFor2(wordToSpawn, position, shorterSide, currentPoem[shorterSide].yan));
                }

            }
        }

        // Both players' controls are enabled only after both sides have finished spawning.
        spawnFinished = true;
        gameManager.gameIsActive = true;
        gameManager.SetControllButtonsAndGradeGeese(0, true);
        gameManager.SetControllButtonsAndGradeGeese(1, true);
        gameManager.TotalGameCountIncrement();
    }

    //size 0: for 5 words/row poems // size 1: for 7 words/row poems
    private void SpawnTextTapes(Vector3 firstTapePosition, float collumWidth, float rowHeight, bool newLineForComma, int sizeIndex, int side)
    {
        GameObject tape;
        char charToSpawn;
        int sentence = 0;   //starts from 0
        int collum = 0;     //starts from 0
        int row = 0;        //starts from 0

        Vector3 pos = firstTapePosition;

        //Player 0 at back right
        if (side == 0)
        {

            for (int k = 0; k < currentPoem[0].text.Length; k++)
            {
                charToSpawn = currentPoem[0].text[k];
                if (charToSpawn == '，')
                {
                    // start a new collum. Desired for 5绝s.
                    if (newLineForComma)
                    {
                        pos = new Vector3(firstTapePosition.x, 0.05f, pos.z - collumWidth);
                        row = 0;
                        collum++;
                    }
                    else
                    {
                        pos = pos + new Vector3(rowHeight / 2, 0, 0);
                    }
                    sentence++;
                }
                else if (charToSpawn == '。')
                {
                    pos = new Vector3(firstTapePosition.x, 0.05f, pos.z - collumWidth);
                    row = 0;
                    collum++;
                    sentence++;
                }
                else if (charToSpawn == '-')
                {
                    pos = pos + new Vector3(rowHeight / 2, 0, 0);
                }
                else
                {
                    switch (sizeIndex)
                    {
                        case 0:
                            // The character index k goes to the tape spawner alongside the
                            // character, so tapes of the same character still differ.
                            tape = tapeSpawner.SpawnTape(charToSpawn, pos, side, k);
                            break;
                        case 1:
                        default:
                            tape = tapeSpawner.SpawnTapeMedium(charToSpawn, pos, side, k);
                            break;
                    }

                    guidanceTapes[0].Add(tape);
                    TapeController tapeController = tape.GetComponent<TapeController>();
                    tapeController.isText = true;
                    tapeController.collum = collum;
                    // Tapes from SpawnTextTapes get sentence numbers 0 to N-1, in text order.
                    // ShowWord and ShowSentence rely on these numbers when they compare against
                    // numberOfSentences.
                    tapeController.sentenceNumber = sentence;
                    tapeController.row = row++;
                    // Only side 0 tapes record renderer, colour and original scale here. Side 1
                    // tapes are left with whatever TapeController starts with.
                    tapeController.tapeRenderer = tape.GetComponent<MeshRenderer>();
                    tapeController.originalColor = tapeController.tapeRenderer.material.color;
                    tapeController.originalScaleX = tapeController.transform.localScale.x;
                    tapeController.originalScaleZ = tapeController.transform.localScale.z;

                    pos = pos + new Vector3(rowHeight, 0, 0);
                }
            }
        }

        //Player 1 at front left
        if (side == 1)
        {

            for (int k = 0; k < currentPoem[1].text.Length; k++)
            {
                charToSpawn = currentPoem[1].text[k];
                if (charToSpawn == '，')
                {
                    // start a new collum. Desired for 5绝s.
                    if (newLineForComma)
                    {
                        pos = new Vector3(firstTapePosition.x, 0.05f, pos.z + collumWidth);
                        row = 0;
                        collum++;
                    }
                    else
                    {
                        pos = pos + new Vector3(-rowHeight / 2, 0, 0);
                    }

                    sentence++;
                }
                else if (charToSpawn == '。')
                {
                    pos = new Vector3(firstTapePosition.x, 0.05f, pos.z + collumWidth);
                    row = 0;
                    collum++;
                    sentence++;
                }
                else if (charToSpawn == '-')
                {
                    pos = pos + new Vector3(-rowHeight / 2, 0, 0);
                }
                else
                {
                    switch (sizeIndex)
                    {
                        case 0:
                            tape = tapeSpawner.SpawnTape(charToSpawn, pos, side, k);
                            break;
                        case 1:
                        default:
                            tape = tapeSpawner.SpawnTapeMedium(charToSpawn, pos, side, k);
                            break;
                    }

                    guidanceTapes[1].Add(tape);
                    TapeController tapeController = tape.GetComponent<TapeController>();
                    tapeController.isText = true;
                    tapeController.collum = collum;
                    tapeController.sentenceNumber = sentence;
                    tapeController.row = row++;
                    pos = pos + new Vector3(-rowHeight, 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// Destroys every tape and cube on both sides and empties the lists, so a new InitiateFloor or
    /// InitiateSingleFloor starts from empty. Cubes are destroyed after random delays of up to 0.4
    /// s, so they disappear at staggered times. Messages and spawnFinished are left as they are.
    /// </summary>
    public void ClearFloor()
    {
        for (int i = 0; i < 2; i++)
        {
            foreach (GameObject tape in guidanceTapes[i])
            {
                Destroy(tape.gameObject);
            }
            guidanceTapes[i].Clear();
        }
        for (int i = 0; i < 2; i++)
        {
            foreach (GameObject cube in textCubes[i])
            {
                Destroy(cube.gameObject, Random.Range(0, 0.4f));
            }
            textCubes[i].Clear();
        }
        
    }
    
}
