/*
 * Tests the game by starting a scene through Host and feeding it the same text commands the
 * example reads, then checking the active scene, component fields, object active flags,
 * Time.timeScale, cursor state and the captured console output, where sounds show up as "audio:
 * Name" lines. Play starts a scene and Run carries on in whatever scene is current, so Play must
 * come first in each test. All tests share Unity's static state and the console writer, which is
 * why they run one at a time and why the constructor resets time and the quit flag.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using State = EnemyController.State;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a scene as the example does and plays the example's commands, one frame each.
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this reset runs before every test and undoes a
    /// timeScale of 0 left by a pause or inventory test and a hasQuit left true by a quit test.
    /// </summary>
    public GameTests()
    {
        Time.timeScale = 1f;
        Application.hasQuit = false;
    }

    /// <summary>
    /// Host.Start runs before Run redirects the console, so anything written while the scene starts
    /// is not in the returned string.
    /// </summary>
    static string Play(string scene, params string[] commands)
    {
        Host.Start(scene);
        return Run(commands);
    }

    // Returns what the game wrote: its sounds and log.
    static string Run(params string[] commands)
    {
        // A new writer on each call means the string returned holds only that call's commands. The
        // console stays pointed at it until the next Run replaces it.
        var output = new StringWriter();
        Console.SetOut(output);
        foreach (var command in commands) Host.Do(command);
        return output.ToString();
    }

    static T Get<T>(string name) => Host.Find(name).GetComponent<T>();
    /// <summary>
    /// activeSelf is the object's own flag, so it can read true even while a parent is inactive.
    /// </summary>
    static bool Active(string name) => Host.Find(name).activeSelf;
    static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void MainMenuPlayLoadsTheIntroAndQuitQuits()
    {
        Play("MainMenu", "button MainMenu PlayGame");
        Assert.Equal("TutorialContext", Scene);
        // Calling Play again starts a fresh MainMenu, so the second button is pressed on a newly
        // loaded menu.
        Play("MainMenu", "button MainMenu QuitGame");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void IntroShowsTheControlsThenLoadsTheGame()
    {
        // The first Space hides the intro and shows the controls. The second Space, in Run, loads
        // Game.
        Play("TutorialContext", "key Space");
        Assert.False(Active("IntroText"));
        Assert.True(Active("ControlText") && Active("DisplayImage"));
        Run("key Space");
        Assert.Equal("Game", Scene);
    }

    [Fact]
    public void GameOverMenuGoesBackToTheMainMenuOrQuits()
    {
        Play("GameOver", "button MenuGameOver GoToMainMenu");
        Assert.Equal("MainMenu", Scene);
        Play("GameOver", "button MenuGameOver QuitGame");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void DoorOpensClosesAndClosesByItself()
    {
        var output = Play("Game", "move 0 0 2", "aim Door", "click", "wait 1");
        var door = Get<DoorController>("Door");
        Assert.True(door.open);
        Assert.Contains("audio: DoorOpen", output);
        // One second after the click, the door is expected partway through its swing, between 1
        // and 89 degrees.
        Assert.InRange(door.transform.localEulerAngles.y, 1, 89);
        Assert.Contains("audio: DoorClose", Run("click"));
        Assert.False(door.open);
        // Reopened and left for 4.9 seconds, the door stays open. The extra 0.2 seconds below
        // closes it, so the automatic close falls between 4.9 and 5.1 seconds after opening.
        Run("click", "wait 4.9");
        Assert.True(door.open);
        Run("wait 0.2");
        Assert.False(door.open);
    }

    [Fact]
    public void LockedDoorShowsItsMessageForTwoSecondsThenOpensWithTheKey()
    {
        Play("Game", "move -4 0 2", "aim LockedDoor", "click", "wait 1.9");
        var message = Get<TextMeshProUGUI>("DoorMessageTMP");
        Assert.False(Get<DoorController>("LockedDoor").open);
        Assert.True(message.enabled);
        Assert.Equal("Porta trancada. Encontra a chave certa.", message.text);
        // The message is still shown at 1.9 seconds and gone at 2.1, which brackets its two-second
        // display.
        Run("wait 0.2");
        Assert.False(message.enabled);
        // The key is picked up from -4 0 -2, and then the player walks back to the door and clicks
        // it again.
        Run("move -4 0 -2", "aim Key", "click", "move -4 0 2", "aim LockedDoor", "click");
        Assert.True(Get<DoorController>("LockedDoor").open);
    }

    [Fact]
    public void Door2ScaresTheFirstTimeOnlyAndDoor6LoadsTheEnding()
    {
        Assert.Contains("audio: JumpScareSound", Play("Game", "move 4 0 2", "aim Door2", "click"));
        // These two clicks close and reopen Door2, and neither plays the scare sound again.
        Assert.DoesNotContain("JumpScareSound", Run("click", "click"));
        Run("move 8 0 2", "aim Door6", "click");
        Assert.Equal("Ending", Scene);
    }

    [Fact]
    public void InvertedDoorTurnsTheOtherWayAndClosesByItself()
    {
        Play("Game", "move -8 0 2", "aim InvertedDoor", "click", "wait 1");
        var door = Get<InvertedDoorController>("InvertedDoor");
        Assert.True(door.open);
        // The angle range, 91 to 179 degrees, is the opposite of the plain door's 1 to 89.
        Assert.InRange(door.transform.localEulerAngles.y, 91, 179);
        Run("click");
        Assert.False(door.open);
        Run("click");
        Assert.True(door.open);
        Run("wait 5.1");
        Assert.False(door.open);
    }

    [Fact]
    public void ItemGoesIntoTheFirstFreeSlot()
    {
        // The flashlight is picked up first, so it lands in Slot1, and the key lands in Slot2.
        Play("Game", "move 4 0 -2", "aim Flashlight", "click", "move -4 0 -2", "aim Key", "click");
        Assert.Equal("Lanterna", Get<ItemSlots>("Slot1").itemName);
        Assert.Equal("Chave", Get<ItemSlots>("Slot2").itemName);
        Assert.Equal("KeySprite", Get<Image>("Slot2").sprite.name);
        Assert.True(Get<Image>("Slot2").enabled);
        // A picked-up item's object is removed from the scene.
        Assert.Null(GameObject.Find("Key"));
    }

    [Fact]
    public void InventoryOpensClosesAndSelectsOneSlotAlone()
    {
        // Slot2 is selected and then Slot1, so the check shows that choosing one slot clears the
        // other.
        Play("Game", "move -4 0 -2", "aim Key", "click", "key I", "ui Slot2", "ui Slot1");
        Assert.True(Active("InventoryMenu"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Active("Slot1Selected"));
        Assert.False(Active("Slot2Selected") || Get<ItemSlots>("Slot2").isItemSelected);
        Assert.Equal("Chave", Get<TextMeshProUGUI>("ItemDescriptionName").text);
        Assert.StartsWith("Uma chave velha", Get<TextMeshProUGUI>("ItemDescriptionText").text);
        Assert.Equal("KeyImage", Get<Image>("ItemDescriptionImage").sprite.name);
        Run("key I");
        Assert.False(Active("InventoryMenu"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void LightSwitchTurnsTheLightOnAndOffAndTheFaultyOneFlickersWhileOn()
    {
        Assert.Contains("audio: SwitchOn", Play("Game", "move 0 0 -2", "aim LightSwitch", "click"));
        Assert.True(Active("LightSwitchLamp"));
        Assert.Contains("audio: SwitchOff", Run("click"));
        Assert.False(Active("LightSwitchLamp"));
        Assert.Contains("audio: FaultyLightBuzz", Run("move 8 0 -2", "aim FaultyLightSwitch", "click"));
        // This samples the lamp 20 times, 0.1 seconds apart, giving two seconds of on/off
        // readings.
        bool[] Lamp() => Enumerable.Range(0, 20).Select(_ => { Run("wait 0.1"); return Active("FaultyLightSwitchLamp"); }).ToArray();
        // Seeing both false and true in the samples is the evidence that the lamp flickers.
        Assert.Equal(new[] { false, true }, Lamp().Distinct().OrderBy(on => on));
        Run("click");
        Assert.DoesNotContain(true, Lamp());
    }

    [Fact]
    public void EnemyPatrolsChasesSearchesAndPatrolsAgain()
    {
        Play("Game", "wait 1");
        var enemy = Get<EnemyController>("Enemy");
        var agent = Get<NavMeshAgent>("Enemy");
        Assert.Equal(State.Patrolling, enemy.state);
        Assert.True(enemy.transform.position.z > 22);
        Assert.Contains("audio: EnemyFound", Run("move 20 0 36", "wait 1"));
        Assert.Equal(State.Chasing, enemy.state);
        Run("move 12 0 31");
        Assert.Equal(State.Searching, enemy.state); // in range and ahead, but behind the Wall
        Run("move 0 0 0");
        Assert.Equal(State.Searching, enemy.state);
        // While searching, the agent first heads to the player's last seen position, not to the
        // player's new spot.
        Assert.Equal(new Vector3(20, 0, 36), agent.destination);
        Run("wait 3");
        Assert.NotEqual(new Vector3(20, 0, 36), agent.destination);
        // After 9.5 seconds of waiting the enemy is still searching, and after 10.5 it is
        // patrolling, which brackets the search timeout.
        Run("wait 6.5");
        Assert.Equal(State.Searching, enemy.state);
        Run("wait 1");
        Assert.Equal(State.Patrolling, enemy.state);
    }

    [Fact]
    public void MusicFollowsTheEnemy()
    {
        Play("Game", "wait 0.1");
        var music = Get<MusicController>("Music");
        Assert.True(music.patrolAudioSource.isPlaying);
        var output = Run("move 20 0 36", "wait 2");
        Assert.True(music.chaseAudioSource.isPlaying);
        Assert.False(music.patrolAudioSource.isPlaying);
        // Across two seconds of chasing, exactly one "audio: ChaseMusic" line appears, so the clip
        // starts once and is not restarted every frame.
        Assert.Single(output.Split('\n'), line => line == "audio: ChaseMusic");
        Run("move 0 0 0");
        Assert.True(music.searchAudioSource.isPlaying);
        Assert.False(music.chaseAudioSource.isPlaying);
    }

    [Fact]
    public void CursorIsTheHandOverInteractablesHiddenElsewhereAndTheDefaultWhileTimeStops()
    {
        Play("Game", "move 0 0 2", "aim Wall");
        Assert.False(Cursor.visible);
        Run("aim Door");
        Assert.Equal("HandCursor", Cursor.texture.name);
        Assert.True(Cursor.visible);
        // Pausing resets the cursor to the default texture, shown as null, and keeps it visible.
        Run("key Escape");
        Assert.Null(Cursor.texture);
        Assert.True(Cursor.visible);
    }

    [Fact]
    public void CameraFollowsThePlayer()
    {
        Play("Game", "move 3 0 -1");
        // The camera is expected exactly at the player's position, with no offset.
        Assert.Equal(new Vector3(3, 0, -1), Host.Find("PlayerCam").transform.position);
    }

    [Fact]
    public void EscapePausesTheGameAndResumesIt()
    {
        Play("Game", "key Escape");
        var pauseMenu = Get<PauseMenu>("GameManager");
        Assert.True(pauseMenu.isPaused && Active("PauseMenuPanel"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        // While paused, the inventory key, the door click and walking near the enemy must all have
        // no effect.
        Run("key I", "move 0 0 2", "aim Door", "click", "move 20 0 25", "wait 1");
        Assert.False(Active("InventoryMenu"));
        Assert.False(Get<DoorController>("Door").open);
        Assert.Equal(State.Patrolling, Get<EnemyController>("Enemy").state);
        Run("key Escape");
        Assert.False(pauseMenu.isPaused || Active("PauseMenuPanel"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void ClicksOutOfRangeDoNothing()
    {
        Play("Game", "move 0 0 0.9", "aim Door", "click", "move -4 0 1.1", "aim Key", "click", "move 0 0 1.1", "aim LightSwitch", "click");
        Assert.False(Get<DoorController>("Door").open);
        Assert.NotNull(GameObject.Find("Key"));
        Assert.False(Active("LightSwitchLamp"));
    }

    /// <summary>
    /// The test runs once with the pause key and once with the inventory key, and both stop time
    /// according to the tests above.
    /// </summary>
    [Theory, InlineData("Escape"), InlineData("I")]
    public void ItemsAndSwitchesIgnoreClicksWhileTimeIsStopped(string key)
    {
        Play("Game", "key " + key, "move -4 0 -2", "aim Key", "click", "move 0 0 -2", "aim LightSwitch", "click");
        Assert.NotNull(GameObject.Find("Key"));
        Assert.False(Active("LightSwitchLamp"));
    }

    [Fact]
    public void EnemyOpensADoorInItsWay()
    {
        // Within three seconds of patrolling, the enemy reaches EnemyDoor and opens it.
        Play("Game", "wait 3");
        Assert.True(Get<DoorController>("EnemyDoor").open);
    }

    [Fact]
    public void EnemyCatchesThePlayerOnlyWhileChasing()
    {
        // Standing close to the patrolling enemy does not end the game. Moving into its sight at
        // 20 0 30 starts a chase, and the catch comes within three seconds.
        Play("Game", "wait 0.5", "move 20 0 20.5", "wait 0.1");
        Assert.Equal("Game", Scene);
        Run("move 20 0 30", "wait 3");
        Assert.Equal("GameOver", Scene);
    }

    [Fact]
    public void GameLoadedAgainKeepsItsGameManagerAndCursorManager()
    {
        Play("Game", "wait 0.1");
        Play("Game", "wait 0.1");
        // After Game is loaded a second time, the CursorManager singleton must sit on the same
        // object that GameObject.Find returns as GameManager.
        Assert.Same(GameObject.Find("GameManager"), CursorManager.Instance.gameObject);
    }
}
