/*
 * Drives the character-selection menu. On entry it reads the selected field's preview, the
 * character prefabs, the stored character index and the player's level from GameRoot's services,
 * then refreshes the lock display for that index. Carousel input is forwarded to the 3D carousel,
 * and a "NewSelectionIndex" event carries the new index as text, which is parsed into
 * m_cachedCharIndex before UpdateCharacter runs again. UpdateCharacter is the only place that sets
 * m_locked, which OnContinue and OnLeave read. The browsed index is written back to
 * GameDataManager only when the state is left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game;

internal class CharacSelectState : ATennisMenuState
{
    private CharacSelectPanel panel;
    private CharacSelect3DPanel panel3d;
    protected XpPanel m_xpPanel;

    private PlayerProfile m_playerProfile;
    /// <summary>
    /// Filled from the cache in OnEnter, then replaced by UpdateCharacter with the data for
    /// m_cachedCharIndex.
    /// </summary>
    private CharacterData m_cachedCharacterData;
    private int m_cachedCharIndex;
    /// <summary>
    /// Lock state of the character at m_cachedCharIndex for the player's current level; only
    /// UpdateCharacter sets it, and it gates continuing and the 3D model toggling.
    /// </summary>
    private bool m_locked;

    internal override int StateId { get { return 1; } }

    internal override void OnEnter()
    {
        base.OnEnter();
        this.panel = ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("CharacSelectPanel") as CharacSelectPanel;
        this.panel3d = ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("CharacSelect3DPanel") as CharacSelect3DPanel;

        // Starts from the index GameDataManager holds, which OnLeave writes back, so returning to
        // this screen reopens on the last browsed character.
        m_cachedCharIndex = ServiceLocator<GameRoot>.Instance.GameDataManager.characterIndex;

        this.panel.SetPreviewSprite(ServiceLocator<GameRoot>.Instance.GameDataManager.SelectedField.previewSpriteName);
        // Prefabs come in the order GetCharacterDatas returns them, and the carousel starts at
        // m_cachedCharIndex.
        this.panel3d.carousel.SetPrefabs(this.GetPrefabList(), m_cachedCharIndex);    

        this.m_cachedCharacterData = ServiceLocator<GameRoot>.Instance.GameDataManager.GetCachedCharacterData();

        m_playerProfile = ServiceLocator<GameRoot>.Instance.DataManager.GetProfile();
        m_xpPanel = ServiceLocator<GameRoot>.Instance.uiManager.GetPanel("XpPanel") as XpPanel;
        // Passing -1 as the next level makes XpPanel.SetXp hide its next-reward label.
        m_xpPanel.SetXp(m_playerProfile.GetLevel(), -1, m_playerProfile.savedXp, m_playerProfile.neededXp);

        // Must run after m_playerProfile is assigned, because the lock check reads the player's
        // level from it.
        UpdateCharacter();
    }

    internal override void OnLeave()
    {
        base.OnLeave();

        // Written back even when the browsed character is locked; OnEnter restores from this value
        // next time.
        ServiceLocator<GameRoot>.Instance.GameDataManager.characterIndex = this.m_cachedCharIndex;
        InstantTennisMenuGameMode gameMode = this._gameMode as InstantTennisMenuGameMode;
        // Hides the game mode's lock sprite, which UpdateCharacter may have left on, before the
        // next state shows.
        gameMode.lockedSprite.gameObject.SetActive(false);
        // When locked, UpdateCharacter already passed false to EnableCharacter, so only the
        // unlocked case needs turning off here.
        if (!m_locked)
            this.panel3d.EnableCharacter(false);
    }

    private void UpdateCharacter()
    {
        this.m_cachedCharacterData = ServiceLocator<GameRoot>.Instance.GameDataManager.SelectCharacterDataByIndex(m_cachedCharIndex);
        m_locked = this.m_cachedCharacterData.IsLocked(m_playerProfile.GetLevel());

        // The localized text is used as the format string, with levelRequiredToUnlock filling its
        // placeholder; unlocked characters show their characterName instead.
        panel.lockLabel.text = (m_locked == true) ? string.Format(Localization.Get("MENU_UNLOCK_AT_LVL_{0}"), this.m_cachedCharacterData.levelRequiredToUnlock) : this.m_cachedCharacterData.characterName;
   
        InstantTennisMenuGameMode gameMode = this._gameMode as InstantTennisMenuGameMode;
        gameMode.lockedSprite.gameObject.SetActive(m_locked);

        this.panel.charHeadSprite.spriteName = this.m_cachedCharacterData.spriteFaceName;
        // Locked faces are tinted black, unlocked ones drawn with white.
        if (m_locked)
            this.panel.charHeadSprite.color = Color.black;
        else
            this.panel.charHeadSprite.color = Color.white;

        this.panel3d.EnableCharacter(!m_locked);

        // During the tutorial the next button is left as it is, whatever the lock state.
        if (!ServiceLocator<GameRoot>.Instance.GameDataManager.IsTutorial())
        {
            panel.nextButton.SetActive(!m_locked);
        }
    }

    /// <summary>
    /// Builds the carousel's prefab list from each character data's prefabMenu, in the same order;
    /// an empty data list gives an empty list.
    /// </summary>
    private List<GameObject> GetPrefabList()
    {
        List<GameObject> prefabList = new List<GameObject>();
        List<CharacterData> dataList = ServiceLocator<GameRoot>.Instance.GameDataManager.GetCharacterDatas();
        foreach (CharacterData data in dataList)
        {
            prefabList.Add(data.prefabMenu);
        }

        return prefabList;
    }

    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener(BKEventType.CarouselNext, OnCarouselNext);
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener(BKEventType.CarouselPrevious, OnCarouselPrevious);
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener(BKEventType.Next, OnNext);
        // A string event rather than a BKEventType; its value carries the new carousel index as
        // text.
        ServiceLocator<GameRoot>.Instance.InputManager.AddEventListener("NewSelectionIndex", OnNewSelection);
    }
    
    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener(BKEventType.CarouselNext, OnCarouselNext);
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener(BKEventType.CarouselPrevious, OnCarouselPrevious);
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener(BKEventType.Next, OnNext);
        ServiceLocator<GameRoot>.Instance.InputManager.RemoveEventListener("NewSelectionIndex", OnNewSelection);
    }

    /// <summary>
    /// A locked character only plays the lock sound and stays here; in the tutorial the exit game
    /// mode is set to MenuGameMode and state 2011 is entered instead of the base continue flow.
    /// </summary>
    protected override void OnContinue(BKEventParameter a_args)
    {
        if (!m_locked)
        {
            ServiceLocator<GameRoot>.Instance.audio.PlaySfx("SFX_Valid");
            if (ServiceLocator<GameRoot>.Instance.GameDataManager.IsTutorial())
            {
                this._gameMode.ExitState.GameModeName = "MenuGameMode";
                this.ChangeState(2011);
            }
            else
            {
                base.OnContinue(a_args);
            }
        }
        else
        {
            ServiceLocator<GameRoot>.Instance.audio.PlaySfx("SFX_Lock");
        }
    }

    private void OnCarouselNext(BKEventParameter a_args)
    {        
        this.panel3d.carousel.Next();
    }

    private void OnCarouselPrevious(BKEventParameter a_args)
    {        
        this.panel3d.carousel.Previous();
    }

    private void OnNext(BKEventParameter a_args)
    {        
        // Only the "snapShot" value is handled; any other Next value is ignored in this state.
        if (a_args.Value.Equals("snapShot"))
        {
            this.ChangeState(3);
        }
    }

    private void OnNewSelection(BKEventParameter a_args)
    {        
        // int.Parse throws if the event value is not a whole number.
        m_cachedCharIndex = int.Parse(a_args.Value);
        this.UpdateCharacter();
        ServiceLocator<GameRoot>.Instance.audio.PlaySfx("SFX_Slider");
    }
}
