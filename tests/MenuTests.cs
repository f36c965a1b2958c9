/*
 * Steps through the TV menus of InstantTennisMenuGameMode and the phone's MenuDeviceGameMode with
 * GameRun, checking which state each press reaches, what is printed and what is saved. A profile
 * is written as key=value lines before the run starts. StartOnCourts and StartOnCharacters press
 * Continue once or twice from the terms screen. A state change applies on the frame after its
 * event, which each Press supplies.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// At level 1 the court one step forward and the character two steps forward are locked, as the
    /// selection tests expect.
    /// </summary>
    private const string LevelOne = "level=1\nsavedXp=150\nneededXp=200\n";

    private static GameRun StartOnCourts(string a_profile = LevelOne)
    {
        GameRun run = new GameRun("InstantTennisMenuGameMode", a_profile);
        run.Press("Continue");
        return run;
    }

    private static GameRun StartOnCharacters()
    {
        GameRun run = StartOnCourts();
        run.Press("Continue");
        return run;
    }

    [Fact]
    public void TvAppOpensOnTheTermsThenShowsTheSavedLevelOnTheCourts()
    {
        // 150 of 200 xp fills the bar to 0.75, and the saved level is printed as Lvl 2.
        using (GameRun run = new GameRun("InstantTennisMenuGameMode", "level=2\nsavedXp=150\nneededXp=200\n"))
        {
            Assert.IsType<TosState>(run.State);
            run.Press("Continue");
            Assert.IsType<FieldSelectionState>(run.State);
            Assert.Contains("Lvl 2", run.Output);
            Assert.Equal(0.75f, (run.Root.uiManager.GetPanel("XpPanel") as XpPanel).xpBar.value);
        }
    }

    [Fact]
    public void AMissingProfileStartsAtLevelOneAndIsKept()
    {
        using (GameRun run = new GameRun("InstantTennisMenuGameMode"))
        {
            Assert.Contains("level=1", File.ReadAllText(run.ProfilePath));
        }
    }

    [Fact]
    public void CourtSelectionRefusesALockedCourtAndSavesAnOpenOne()
    {
        using (GameRun run = StartOnCourts())
        {
            // One step forward shows the locked Clay court, and Continue on it only plays the lock
            // sound.
            run.Press("CarouselNext");
            Assert.Contains("Clay court", run.TakeOutput());
            run.Press("Continue");
            Assert.Contains("SFX_Lock", run.TakeOutput());
            Assert.IsType<FieldSelectionState>(run.State);

            // Two steps back reach the open Training court, which is saved as fieldIndex 3 with
            // its name on SelectedField.
            run.Press("CarouselPrevious");
            run.Press("CarouselPrevious");
            Assert.Contains("Training court", run.TakeOutput());
            run.Press("Continue");
            Assert.Contains("SFX_Valid", run.Output);
            Assert.IsType<CharacSelectState>(run.State);
            Assert.Equal(3, run.Root.GameDataManager.fieldIndex);
            Assert.Equal("Training court", run.Root.GameDataManager.SelectedField.name);
        }
    }

    [Theory]
    [InlineData("settings", 4)]
    [InlineData("moreGames", 5)]
    [InlineData("credits", 1002)]
    public void CourtMenuButtonsOpenTheirScreenAndBackReturns(string a_button, int a_stateId)
    {
        using (GameRun run = StartOnCourts())
        {
            // The Next event's value names the button. Each screen is checked by its StateId, and
            // Back returns to the courts from all three.
            run.Press("Next", a_button);
            Assert.Equal(a_stateId, run.State.StateId);
            run.Press("Back");
            Assert.IsType<FieldSelectionState>(run.State);
        }
    }

    [Fact]
    public void AStateChangeIsAppliedOnceOnTheNextFrame()
    {
        using (GameRun run = StartOnCourts())
        {
            // TriggerEvent alone runs no frame, so the courts are still shown. One frame applies
            // the change, and three more leave it at 4, so it is applied only once.
            run.Root.InputManager.TriggerEvent("Next", new BKEventParameter { Value = "settings" });
            Assert.IsType<FieldSelectionState>(run.State);
            run.Frames(1);
            Assert.Equal(4, run.State.StateId);
            run.Frames(3);
            Assert.Equal(4, run.State.StateId);
        }
    }

    [Fact]
    public void ALeftStateNoLongerHearsItsEvents()
    {
        using (GameRun run = StartOnCourts())
        {
            // The panel is taken before leaving. Once Continue has moved on, CarouselNext must no
            // longer move this panel's selection from 0.
            FieldSelectionPanel courts = run.Root.uiManager.GetPanel("FieldSelectionPanel") as FieldSelectionPanel;
            run.Press("Continue");
            run.Press("CarouselNext");
            Assert.Equal(0, courts.SelectedField);
        }
    }

    [Fact]
    public void CharacterSelectionShowsNamesAndLocksByLevel()
    {
        using (GameRun run = StartOnCharacters())
        {
            CharacSelectPanel panel = run.Root.uiManager.GetPanel("CharacSelectPanel") as CharacSelectPanel;
            Assert.Equal("Max", panel.lockLabel.text);

            // Two steps forward reach a character locked above level 1: its head is blacked out,
            // the next button hidden and the mode's lock sprite shown.
            run.Press("CarouselNext");
            run.Press("CarouselNext");
            Assert.Contains("SFX_Slider", run.TakeOutput());
            Assert.Equal("Unlock at level 2", panel.lockLabel.text);
            Assert.Equal(Color.black, panel.charHeadSprite.color);
            Assert.False(panel.nextButton.activeSelf);
            Assert.True((run.Root.gameManager.GetGameMode<InstantTennisMenuGameMode>()).lockedSprite.gameObject.activeSelf);

            run.Press("Continue");
            Assert.Contains("SFX_Lock", run.TakeOutput());
            Assert.IsType<CharacSelectState>(run.State);

            // One step back gives Lea, index 1, which Continue saves before the input choice.
            run.Press("CarouselPrevious");
            Assert.Equal("Lea", panel.lockLabel.text);
            run.Press("Continue");
            Assert.Contains("SFX_Valid", run.Output);
            Assert.Equal(1, run.Root.GameDataManager.characterIndex);
            Assert.IsType<InputSelectionState>(run.State);
        }
    }

    [Fact]
    public void TheTutorialCourtGoesFromCharactersToTheTvMenuMode()
    {
        using (GameRun run = StartOnCourts())
        {
            // One step back picks the tutorial court; after two Continue presses and a frame,
            // MenuGameMode is the active menu mode.
            run.Press("CarouselPrevious");
            run.Press("Continue");
            run.Press("Continue");
            run.Frames(1);
            Assert.IsType<MenuGameMode>(run.Root.gameManager.GetGameMode<BKMenuGameMode>());
        }
    }

    [Fact]
    public void TheSnapshotButtonFlashes()
    {
        using (GameRun run = StartOnCharacters())
        {
            run.Press("Next", "snapShot");
            Assert.IsType<SnapShotState>(run.State);
            Assert.True((run.Root.uiManager.GetPanel("SnapShotPanel") as SnapShotPanel).flashTween.enabled);
        }
    }

    [Fact]
    public void TheInputChoiceNamesTheModeTheMenusExitTo()
    {
        using (GameRun run = StartOnCharacters())
        {
            run.Press("Continue");
            Assert.IsType<InputSelectionState>(run.State);
            // The Continue event's value names the mode the menus switch to on the next frame.
            run.Press("Continue", "MenuGameMode");
            run.Frames(1);
            Assert.IsType<MenuGameMode>(run.Root.gameManager.GetGameMode<BKMenuGameMode>());
        }
    }

    [Fact]
    public void PhoneAppGoesFromNoNetworkToTheModeChoice()
    {
        using (GameRun run = new GameRun("MenuDeviceGameMode"))
        {
            // The printed NoWifiState shows the app went through that state before reaching the
            // mode choice.
            run.Frames(1);
            Assert.IsType<DeviceModeSelectionState>(run.State);
            Assert.Contains("NoWifiState", run.Output);
        }
    }
}
