/*
 * Drives the squad-order panel: one slot widget for the main character and one for each sub
 * character of the local player's swap group, each with a check mark that shows whether that
 * character is selected in the shared CharacterOrder set. Init fills the slots, hands each living
 * sub character's social skill to the auto-skill player, and sizes the background. Click handlers
 * toggle a character in the order set and then redraw every check mark. UpdateAndCheckDie drops
 * dead characters from the selection. OnClickOrder passes a touch to the order set. The handlers
 * read Maincharacter and SWAP_CHARACTER, which are fetched lazily from the swap manager.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class CharacterOrderManager : CacheObject 
{
    /// <summary>
    /// Handed to m_CharacterOrder in Init; it is never read directly in this class.
    /// </summary>
    [SerializeField] private Material m_SilhouetteMaterial;
    [SerializeField] private List<CharacterOrder_UI> m_listCharacterOrder_ui;
    /// <summary>
    /// Check marks are indexed like the slots: 0 is the main character and i is sub character i-1.
    /// Any entry may be null and is then skipped.
    /// </summary>
    [SerializeField] private GameObject[] m_arrCheckUI;
    [SerializeField] private UIGrid m_Grid;
    [SerializeField] private UISprite m_GridBackGround;
    /// <summary>
    /// Played forward or in reverse by OnClickTween to slide the panel.
    /// </summary>
    [SerializeField] private TweenPosition m_tweenPosition;

    private GameCharacter m_maincharacter;
    /// <summary>
    /// Fetched on first use and cached. While the lookup returns null, every access asks the swap
    /// manager again.
    /// </summary>
    private GameCharacter Maincharacter
    {
        get
        {
            if (m_maincharacter == null)
            {
                m_maincharacter = BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
            }
            return m_maincharacter;
        }
    }
    //Character Order Command Sets
    private CharacterOrder m_CharacterOrder = new CharacterOrder();
    public CharacterOrder Character_Order
    {
        get
        {
            return m_CharacterOrder;
        }
    }
    private BaseSwapCharacter  m_swapCharacter;
    /// <summary>
    /// Cached like Maincharacter: the swap manager is queried until it returns a non-null swap
    /// group.
    /// </summary>
    public BaseSwapCharacter SWAP_CHARACTER
    {
        get
        {
            if (m_swapCharacter == null)
            {
                m_swapCharacter = BaseManager<SwapCharacterManager>.Instance.GetMainSwap(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
            }
            return m_swapCharacter;         
        }
    }
    //CharacterOrder_UI Binding [0]MasterCharacter, [1]SubCharacter1, [2]SubCharacter2 ,[3]SubCharacter3, [4]SubCharacter4
    //SubCharacter MaxCount : 4


    bool bUseCharacterOrder = true;
    /// <summary>
    /// Check marks are cleared before Init so that no selection shows at start. bUseCharacterOrder
    /// starts true and nothing here changes it, so the panel stays active.
    /// </summary>
    void Awake()
    {
        _UnAllCheckUI();

        Init();

        SelfObject.SetActive(bUseCharacterOrder);
    }

    //Init GameStart
    public void Init()
    {
        //Material SilHouette Bind
        if (m_CharacterOrder != null)
        {
            // The material must be bound before any character is selected, because selecting may
            // apply it to the character.
            m_CharacterOrder.SetBoundmaterial(m_SilhouetteMaterial);      
        }
        // With no slot list or no swap group, slot setup and background sizing are skipped. Only
        // the grid reposition below still runs.
        if (m_listCharacterOrder_ui != null && SWAP_CHARACTER != null)
        {
            if (m_listCharacterOrder_ui.Count > 0 && m_listCharacterOrder_ui[0] != null)
            {
                // The type has to be set before Init, because CharacterOrder_UI.Init takes its
                // main-character or sub-character branch from it.
                m_listCharacterOrder_ui[0].CharacterOrderType = eCharacterOrderType.E_MainCharacter;
                m_listCharacterOrder_ui[0].Init(Maincharacter);
                // Moves the main slot to sibling index Count-1 (4 with five slots) so that the
                // grid repositions it after the sub slots.
                m_listCharacterOrder_ui[0].SelfTransform.SetSiblingIndex(m_listCharacterOrder_ui.Count - 1);
            }
            GameCharacter[] arrGamecharacter = SWAP_CHARACTER.GetSubCharacter();

            // Counts only the non-null sub characters. It drives the background height below.
            int InitialCount = 0;

            // The pooled list lives only inside this using block. SetSrcSkill receives it before
            // the container is disposed.
            using (ContainerObject<List<SkillInstance>> containerSkill =
                            RecycledObjectPool.GetContainer<List<SkillInstance>>())
            {

                List<SkillInstance> AddSkillList = containerSkill;            

                //Initilize CharacterOrder_UI of List
                for (int i = 1; i < m_listCharacterOrder_ui.Count; i++)
                {
                    // Slot i shows sub character i-1. A null entry still reaches Init, which hides
                    // that slot.
                    if (arrGamecharacter[i - 1] != null)
                    {
                        InitialCount += 1;
                    }
                    m_listCharacterOrder_ui[i].CharacterOrderType = eCharacterOrderType.E_SubCharacter;
                    m_listCharacterOrder_ui[i].Init(arrGamecharacter[i - 1]);
                    // The bubble state is refreshed only when the in-game GUI and its main swap
                    // object both exist. Otherwise the slot keeps whatever Init set.
                    if (BaseManager<UIManager>.Instance != null &&
                        BaseManager<UIManager>.Instance.GAME_GUI != null &&
                        BaseManager<UIManager>.Instance.GAME_GUI.MAIN_CHARACTER != null && BaseManager<UIManager>.Instance.GAME_GUI.MAIN_CHARACTER.SwapObject)
                    {
                        m_listCharacterOrder_ui[i].RefreshBubble(BaseManager<UIManager>.Instance.GAME_GUI.MAIN_CHARACTER.SwapObject.BUBBLE_COUNT);
                    }
                    //add skillList into skill Manager
                    if (arrGamecharacter[i - 1] != null 
                        && m_listCharacterOrder_ui[i].SocialSkillButtonInfo != null && m_listCharacterOrder_ui[i].SocialSkillButtonInfo.m_SkillInstance != null)
                    {
                        AddSkillList.Add(m_listCharacterOrder_ui[i].SocialSkillButtonInfo.m_SkillInstance);
                    }
                }
                // Called even when the list is empty, e.g. when every sub slot is vacant.
                BaseManager<AutoSkillManager>.Instance.CURRENT_PLAYER.SetSrcSkill(AddSkillList);
            }
            DebugCustom.Log(InitialCount, DebugColor.darkblue);
            // One 84-unit row per sub character plus one for the main slot. For example, two subs
            // give (2+1)*84 = 252.
            m_GridBackGround.height = (InitialCount + 1) * 84;
        }
        if (m_Grid != null)
        {
            // Runs last so that the layout reflects slots hidden by Init and the new sibling
            // order.
            m_Grid.Reposition();
        }
    }

    /// <summary>
    /// Tapping toggles the main character in the order set. A dead character is only ever removed
    /// and never added, and the check marks are redrawn in every case except a missing character.
    /// </summary>
    public void OnClickMainCharacterOrder()
    {
        if (Maincharacter == null)
        {
            return;
        }
        if (Maincharacter.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
        {
            m_CharacterOrder.UnSelecteCharacter(Maincharacter);
            ActiveSelectUI();
            return;
        }

        if (!m_CharacterOrder.IsOrderTarget(Maincharacter))
        {
            m_CharacterOrder.SelecteCharacter(Maincharacter); //add selected character
        }
        else
        {
            m_CharacterOrder.UnSelecteCharacter(Maincharacter);  //remove Selected character
        }
        ActiveSelectUI(); //set character Select
    }
    /// <summary>
    /// Same toggle as the main slot, for sub character 0. A missing or out-of-range sub character
    /// makes the click do nothing.
    /// </summary>
    public void OnClickSubCharacterOrder_1()
    {
        GameCharacter gameCharacter = _GetSubCharacter(0);
        if (gameCharacter == null)
        {
            return;
        }
        if (gameCharacter.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
        {
            m_CharacterOrder.UnSelecteCharacter(gameCharacter);
            ActiveSelectUI();
            return;
        }

        if (!m_CharacterOrder.IsOrderTarget(gameCharacter))
        {
            m_CharacterOrder.SelecteCharacter(gameCharacter);
        }
        else
        {
            m_CharacterOrder.UnSelecteCharacter(gameCharacter);
        }
        ActiveSelectUI();
    }
    /// <summary>
    /// Toggles sub character 1. The behaviour matches OnClickSubCharacterOrder_1.
    /// </summary>
    public void OnClickSubCharacterOrder_2()
    {
        GameCharacter gameCharacter = _GetSubCharacter(1);
        if (gameCharacter == null)
        {
            return;
        }
        if (gameCharacter.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
        {
            m_CharacterOrder.UnSelecteCharacter(gameCharacter);
            ActiveSelectUI();
            return;
        }

        if (!m_CharacterOrder.IsOrderTarget(gameCharacter))
        {
            m_CharacterOrder.SelecteCharacter(gameCharacter);
        }
        else
        {
            m_CharacterOrder.UnSelecteCharacter(gameCharacter);
        }
        ActiveSelectUI();
    }
    /// <summary>
    /// Toggles sub character 2. The behaviour matches OnClickSubCharacterOrder_1.
    /// </summary>
    public void OnClickSubCharacterOrder_3()
    {
        GameCharacter gameCharacter = _GetSubCharacter(2);
        if (gameCharacter == null)
        {
            return;
        }
        if (gameCharacter.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
        {
            m_CharacterOrder.UnSelecteCharacter(gameCharacter);
            ActiveSelectUI();
            return;
        }

        if (!m_CharacterOrder.IsOrderTarget(gameCharacter))
        {
            m_CharacterOrder.SelecteCharacter(gameCharacter);
        }
        else
        {
            m_CharacterOrder.UnSelecteCharacter(gameCharacter);
        }
        ActiveSelectUI();
    }
    /// <summary>
    /// Toggles sub character 3. The behaviour matches OnClickSubCharacterOrder_1.
    /// </summary>
    public void OnClickSubCharacterOrder_4()
    {
        GameCharacter gameCharacter = _GetSubCharacter(3);
        if (gameCharacter == null)
        {
            return;
        }
        if (gameCharacter.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
        {
            m_CharacterOrder.UnSelecteCharacter(gameCharacter);
            ActiveSelectUI();
            return;
        }

        if (!m_CharacterOrder.IsOrderTarget(gameCharacter))
        {
            m_CharacterOrder.SelecteCharacter(gameCharacter);
        }
        else
        {
            m_CharacterOrder.UnSelecteCharacter(gameCharacter);
        }
        ActiveSelectUI();
    }
    /// <summary>
    /// Toggles sub character 4. If the sub array has four or fewer entries, _GetSubCharacter
    /// returns null and nothing happens.
    /// </summary>
    public void OnClickSubCharacterOrder_5()
    {
        GameCharacter gameCharacter = _GetSubCharacter(4);
        if (gameCharacter == null)
        {
            return;
        }
        if (gameCharacter.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
        {
            m_CharacterOrder.UnSelecteCharacter(gameCharacter);
            ActiveSelectUI();
            return;
        }

        if (!m_CharacterOrder.IsOrderTarget(gameCharacter))
        {
            m_CharacterOrder.SelecteCharacter(gameCharacter);
        }
        else
        {
            m_CharacterOrder.UnSelecteCharacter(gameCharacter);
        }
        ActiveSelectUI();
    }

    //get SubCharacter of SWAP_CHARACTER
    private GameCharacter _GetSubCharacter(int nIndex)
    {
        // Returns null instead of throwing when there is no swap group, no array, or the index is
        // past the end. For example, index 4 on a 4-entry array gives null.
        if (SWAP_CHARACTER == null)
        {
            return null;
        }
        BaseObject[] arrGamecharacter = SWAP_CHARACTER.GetSubCharacter();
        if (arrGamecharacter == null)
        {
            return null;
        }
        if (arrGamecharacter.Length <= nIndex)
        {
            return null;
        }
        // An entry that is not a GameCharacter also yields null through the as cast.
        return arrGamecharacter[nIndex] as GameCharacter;
    }

    //Check SelectMode
    public bool IsSelectMode()
    {
        // Selection mode means at least one character is currently in the order set.
        int nCount = m_CharacterOrder.OrderTargetCount();
        if (nCount > 0)
        {
            return true;
        }
        return false;
    }

    public void OnClickOrder()
    {
        // The touch may change the order set, so the check marks are redrawn right after it.
        m_CharacterOrder.TouchEvent();
        ActiveSelectUI();
    }

    //All OFF CharacterUIIMAGE
    private void _UnAllCheckUI()
    {
        // Null entries are skipped so that a partly assigned array in the inspector still works.
        if (m_arrCheckUI == null)
        {
            return;
        }
        for (int i = 0; i < m_arrCheckUI.Length; i++)
        {
            if (m_arrCheckUI[i] == null)
            {
                continue;
            }
            m_arrCheckUI[i].SetActive(false);
            
        }
    }

    public void ActiveSelectUI()
    {
        // Every mark is switched off first, so only characters still in the order set end up lit.
        _UnAllCheckUI();
        if (m_CharacterOrder == null)
        {
            return;
        }
        // IsOrderTarget receives Maincharacter even when it is null. The main mark then stays off
        // unless the order set reports otherwise.
        if (m_CharacterOrder.IsOrderTarget(Maincharacter))
        {
            _ActiveSelectUI(0, true);
        }
        else
        {
            _ActiveSelectUI(0, false);
        }

        GameCharacter[] arrSub = SWAP_CHARACTER != null ? SWAP_CHARACTER.GetSubCharacter() : null;
        if (arrSub == null)
        {
            return;
        }
        // The loop runs from 1 to Length so that mark i matches sub character i-1. Mark 0 is
        // reserved for the main slot.
        for (int i = 1; i <= arrSub.Length; i++)
        {
            GameCharacter subCharacter = arrSub[i - 1];
            if (subCharacter == null)
            {
                continue;
            }
            if (m_CharacterOrder.IsOrderTarget(subCharacter))
            {
                _ActiveSelectUI(i, true);
            }
            else
            {
                _ActiveSelectUI(i, false);
            }
        }
    }

    private void _ActiveSelectUI(int nIndex, bool bActive)
    {
        // Indexes past the end of the check-mark array are ignored. For example, index 5 with five
        // marks does nothing.
        if (m_arrCheckUI.Length <= nIndex)
        {
            return;
        }
        if (m_arrCheckUI[nIndex] == null)
        {
            return;
        }
        m_arrCheckUI[nIndex].SetActive(bActive);
    }

    //Check All CharacterDie 
    public void UpdateAndCheckDie()
    {
        // Goes through every slot each call. Slot index i doubles as the check-mark index.
        for (int i = 0; i < m_listCharacterOrder_ui.Count; i++)
        {
            if (m_listCharacterOrder_ui[i] == null)
            {
                continue;
            }
            bool bDie = false;
            // UpdateDie sets the flag only on the call where the slot first detects death. Later
            // calls leave it false, so a dead character is deselected once.
            m_listCharacterOrder_ui[i].UpdateDie(ref bDie);
            if (bDie)
            {
                DebugCustom.Log("SetDie : ", DebugColor.aqua);
                // The mark is cleared only if the character was actually selected. A death with no
                // selection changes nothing.
                if (m_CharacterOrder.IsOrderTarget(m_listCharacterOrder_ui[i].OrderCharacter))
                {
                    m_CharacterOrder.UnSelecteCharacter(m_listCharacterOrder_ui[i].OrderCharacter);
                    _ActiveSelectUI(i, false);
                }
            }     
        }
    }

   //Resurrection order And UISetToLive
   public void SetRevival()
   {
       for (int i = 0; i < m_listCharacterOrder_ui.Count; i++)
       {
           if (m_listCharacterOrder_ui[i] == null)
           {
               continue;
           }
           // SetAtlas(false) restores the normal icon atlas and then re-reads bDie from the
           // character's current state. A slot whose character is still in the die state stays
           // marked dead.
           m_listCharacterOrder_ui[i].SetAtlas(false);
       }
   }

   //press TweenButton
   private bool bGridOn = true;
   /// <summary>
   /// bGridOn tracks the tween direction. The first click plays forward and the next click plays it
   /// back.
   /// </summary>
   public void OnClickTween()
   {
       if (m_tweenPosition != null)
       {
           if (bGridOn)
           {
               m_tweenPosition.PlayForward();
               bGridOn = false;
           }
           else
           {
               m_tweenPosition.PlayReverse();
               bGridOn = true;
           }
       }

   }
   public void SetActiveOrderButton(bool bActive)
   {
       // Hides or shows the whole panel, including every slot.
       SelfObject.SetActive(bActive);
   }

   public void AllUnSelected() 
   {
       for (int i = 0; i < m_listCharacterOrder_ui.Count; i++)
       {
           if(m_listCharacterOrder_ui[i] == null)
           {
               continue;
           }
           // Each selected slot character is removed from the order set and its mark cleared.
           // Unselected and null slots are left alone.
           if (m_CharacterOrder.IsOrderTarget(m_listCharacterOrder_ui[i].OrderCharacter))
               {
                   m_CharacterOrder.UnSelecteCharacter(m_listCharacterOrder_ui[i].OrderCharacter);
                   _ActiveSelectUI(i, false);
               }
      
       }
    }
}
