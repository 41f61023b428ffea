/*
 * Handles the taps on the bottom bar, the team sub-menu, the shortcut menu and its toggle button,
 * and runs the back and next callbacks. Each public tap handler first checks m_OnButton and
 * returns if another handler is still running, sets the flag for its own work and clears it at the
 * end. Handlers that change scene call SetStadiumActive, then GotoScene, then HideAllMenu. The
 * shortcut handler also sets the target scene's start state beforehand and records a named Swrve
 * analytics event per entry.
 */
using UnityEngine;

using CT.GrandMenu;
using RENLEZA.UserMatch;
using DataBase;
using Training;

public partial class GrandMenuManager
{
    #region Callbacks
    /// <summary>
    /// Runs the action stored through BackCallback, if one is set; OnClickBackButton reaches this
    /// only when BackOneStep found no menu to close.
    /// </summary>
    protected virtual void OnBack()
    {
        if (m_backCallback != null)
        {
            m_backCallback();
        }
    }

    /// <summary>
    /// Runs nextCallback, if set; OnClickNextButton reaches this only while neither the shortcut
    /// menu nor the team menu is open.
    /// </summary>
    protected virtual void OnNext()
    {
        if (nextCallback != null)
        {
            nextCallback();
        }
    }


    public void OnClickMenuButton()
    {
        if (m_OnButton)
        {
            return;
        }

        m_OnButton = true;

        // The team sub-menu is closed first, so the two menus are not left open together; the
        // shortcut menu then flips to the opposite of its current state.
        SetTeamMenuActive(false);
        var display = !m_Menu.activeSelf;
        SetShortcutMenuActive(display);

        // Only when opening: the trade and past-ranking entries are shown or hidden and the grid
        // is laid out again before the menu is seen, and the view is counted.
        if (display)
        {
            UpdateShortcutButtonsOrder();
            SwrveComponent.Instance.SDK.NamedEvent("menu.view");
        }

        m_OnButton = false;
    }

    public void OnClickMenuBackButton()
    {
        if (m_OnButton)
        {
            return;
        }
        Log("Shortcut Menu: BACK");

        m_OnButton = true;

        // Closing the shortcut menu changes no scene, so the refresh recomputes the bottom-bar
        // highlight from the current scene alone.
        SetShortcutMenuActive(false);
        RefreshForSceneTransition();

        m_OnButton = false;
    }

    /// <summary>
    /// 下のメニューが押された際のハンドラ
    /// </summary>
    /// <param name="_id"></param>
    public void OnGrandMenusButton(int _id)
    {
        if (m_OnButton)
        {
            return;
        }

        m_OnButton = true;

        // The pressed id lives only for this one refresh, where it lets RefreshForSceneTransition
        // tell whether an open team sub-menu matches the pressed button; it goes back to Non right
        // after, so later refreshes see no press. No scene change happens here.
        m_pressedBottomMenuId = (BottomMenuId)_id;
        RefreshForSceneTransition();
        m_pressedBottomMenuId = BottomMenuId.Non;

        m_OnButton = false;
    }

    public void OnTeamMenusButton(int _id)
    {
        if (m_OnButton)
        {
            return;
        }

        m_OnButton = true;

        // Closing the sub-menu first restores the title and the stadium state. _id is the index
        // given in Start from the m_TeamMenuButtons order, and it picks from m_TeamMenuScenes at
        // the same index, e.g. 1 goes to Breakthrough.
        SetTeamMenuActive(false);
        GameScene scene = m_TeamMenuScenes[_id];
        SetStadiumActive(scene);
        GotoScene(scene, true);

        HideAllMenu();

        m_OnButton = false;
    }

    public void OnMenusButton(int _id)
    {
        Log("OnMenusButton: id " + _id);

        if (m_OnButton)
        {
            return;
        }

        m_OnButton = true;

        // _id is the index given in Start from the m_ShortCutButtons order, so that array must
        // follow the enum order: index 0 is Quest, index 2 is FriendlyMatch.
        var menu = (ShortcutMenuType)_id;

        // Entries tagged with a transition attribute move to a scene; untagged ones such as News
        // and Help open a page instead.
        var attr = menu.GetAttribute<TransitionAttribute>();
        if (attr != null)
        {
            var scene = attr.GameScene;
            // The target scene's start state is set before GotoScene, so the scene finds the
            // chosen training method or match type when it starts.
            if (attr is TransitionTrainingSceneAttribute)
            {
                var t = (attr as TransitionTrainingSceneAttribute);
                TrainingScene.SetInitialTrainingMethod(t.Method);
            }
            else if (attr is TransitionUserMatchSceneAttribute)
            {
                var t = (attr as TransitionUserMatchSceneAttribute);
                FriendlyMatchScene.InitialUserMatchType = t.MatchType;
            }
            SetStadiumActive(scene);
            // Passing false makes the jump happen even when the target is already the current
            // scene, e.g. picking NormalTraining while already in training.
            GotoScene(scene, false);
            HideAllMenu();

            // Entries without a case here, such as ItemBox, AccessoryEnhance, Trade and GotoTitle,
            // still change scene but send no event.
            switch (menu)
            {
                case ShortcutMenuType.Quest:
                    SwrveComponent.Instance.SDK.NamedEvent("menu.quest");
                    break;
                case ShortcutMenuType.Championship:
                    SwrveComponent.Instance.SDK.NamedEvent("menu.championship");
                    break;
                case ShortcutMenuType.FriendlyMatch:
                    SwrveComponent.Instance.SDK.NamedEvent("menu.friendly");
                    break;
                case ShortcutMenuType.UnfriendlyMatch:
                    SwrveComponent.Instance.SDK.NamedEvent("menu.team_match");
                    break;
                case ShortcutMenuType.Draft:
                    SwrveComponent.Instance.SDK.NamedEvent("menu.draft");
                    break;
                case ShortcutMenuType.DeliveryBox:
                    SwrveComponent.Instance.SDK.NamedEvent("menu.gifts");
                    break;
                case ShortcutMenuType.Inventory:
                    SwrveComponent.Instance.SDK.NamedEvent("menu.inventory");
                    break;
                case ShortcutMenuType.Shop:
                    SwrveComponent.Instance.SDK.NamedEvent("menu.shop");
                    break;
                case ShortcutMenuType.Team:
                    SwrveComponent.Instance.SDK.NamedEvent("menu.team_formation");
                    break;
                case ShortcutMenuType.SpecialTraining:
                    SwrveComponent.Instance.SDK.NamedEvent("menu.shooting");
                    break;
                case ShortcutMenuType.NormalTraining:
                    SwrveComponent.Instance.SDK.NamedEvent("menu.basic_training");
                    break;
                case ShortcutMenuType.Breakthrough:
                    SwrveComponent.Instance.SDK.NamedEvent("menu.breakthrough");
                    break;
                case ShortcutMenuType.Transfer:
                    SwrveComponent.Instance.SDK.NamedEvent("menu.transfer_player");
                    break;
                case ShortcutMenuType.Friend:
                    SwrveComponent.Instance.SDK.NamedEvent("menu.friends");
                    break;
                case ShortcutMenuType.Mission:
                    SwrveComponent.Instance.SDK.NamedEvent("menu.accomplishments");
                    break;
                case ShortcutMenuType.Owner:
                    SwrveComponent.Instance.SDK.NamedEvent("menu.account");
                    break;
                case ShortcutMenuType.Options:
                    SwrveComponent.Instance.SDK.NamedEvent("menu.options");
                    break;
                case ShortcutMenuType.Others:
                    SwrveComponent.Instance.SDK.NamedEvent("menu.other");
                    break;
            }
        }
        else
        {
            // HideAllMenu is not called on this path, so the menus stay open; an untagged entry
            // other than News or Help is only logged.
            switch (menu)
            {
                default:
                    Debug.Log("未定義。（menuId: " + menu + "）");
                    break;
                case ShortcutMenuType.News: // おしらせ
                    OnShortcutNews();
                    SwrveComponent.Instance.SDK.NamedEvent("menu.news");
                    break;
                case ShortcutMenuType.Help: // ヘルプ
                    OnShortcutHelp();
                    SwrveComponent.Instance.SDK.NamedEvent("menu.help");
                    break;
            }
        }

        m_OnButton = false;
    }
    #endregion
}
