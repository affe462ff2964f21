/*
 * Builds and refreshes the lobby's UI from the player data in myChar and from the build and boss
 * template managers. InitUI runs first and caches the Image and Text components under each panel
 * slot by child index; every later method writes through those caches. SetBuildMenu is the entry
 * point for the build screen. It keeps selectSlotNum, selectBuildNum, buildIsBuy and BuildData as
 * shared state, and calls DrawBuild, BuildInfoSet and SetBuildList. The stage, shop, quest and
 * banner methods each refresh their own panel, either all at once or one slot at a time.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class LobbyManager : ManagerBase
{
    #region 연결 함수

    /// <summary>
    /// Fills the component cache arrays from fixed child positions, so the prefab hierarchies must
    /// keep these child orders. Each target array must be at least as long as the source array that
    /// bounds its loop.
    /// </summary>
    void InitUI()
    {
        #region Main메뉴로드

        #region UnitContainer연결
        // Child 0 of each unit panel holds the icon Image and child 1 holds the count Text.
        for (int i = 0; i < UnitPanelStuff.Length; i++)
        {
            UnitPanelStuffImage[i] = UnitPanelStuff[i].transform.GetChild(0).GetComponent<Image>();
            UnitPanelStuffCount[i] = UnitPanelStuff[i].transform.GetChild(1).GetComponent<Text>();
        }
        // The Human box count also bounds the Orc and Elf arrays, so all three races need at least
        // as many boxes. All three races show the same myChar.maxUpgrade value for each index.
        for (int i = 0; i < HumanUpgradeBox.Length; i++)
        {
            HumanUpgradeCostText[i] = HumanUpgradeBox[i].transform.GetChild(0).GetComponentInChildren<Text>();
            HumanUpgradeLvText[i] = HumanUpgradeBox[i].transform.GetChild(2).GetComponentInChildren<Text>();//2
            HumanUpgradeMaxText[i] = HumanUpgradeBox[i].transform.GetChild(2).GetChild(1).GetChild(0).GetComponent<Text>();
            HumanUpgradeValueText[i] = HumanUpgradeBox[i].transform.GetChild(4).GetComponentInChildren<Text>();//4

            OrcUpgradeCostText[i] = OrcUpgradeBox[i].transform.GetChild(0).GetComponentInChildren<Text>();
            OrcUpgradeLvText[i] = OrcUpgradeBox[i].transform.GetChild(2).GetComponentInChildren<Text>();//2
            OrcUpgradeMaxText[i] = OrcUpgradeBox[i].transform.GetChild(2).GetChild(1).GetChild(0).GetComponent<Text>();
            OrcUpgradeValueText[i] = OrcUpgradeBox[i].transform.GetChild(4).GetComponentInChildren<Text>();//4

            ElfUpgradeCostText[i] = ElfUpgradeBox[i].transform.GetChild(0).GetComponentInChildren<Text>();
            ElfUpgradeLvText[i] = ElfUpgradeBox[i].transform.GetChild(2).GetComponentInChildren<Text>();//2
            ElfUpgradeMaxText[i] = ElfUpgradeBox[i].transform.GetChild(2).GetChild(1).GetChild(0).GetComponent<Text>();
            ElfUpgradeValueText[i] = ElfUpgradeBox[i].transform.GetChild(4).GetComponentInChildren<Text>();//4

            HumanUpgradeMaxText[i].text = myChar.maxUpgrade[i].ToString();
            OrcUpgradeMaxText[i].text = myChar.maxUpgrade[i].ToString();
            ElfUpgradeMaxText[i].text = myChar.maxUpgrade[i].ToString();
        }
        #endregion

        #region StageContainer연결
        // Child 1 of each stage button is the star image that SetStageUI swaps between cleared,
        // current and locked.
        for (int i = 0; i < StageButton.Length; i++)
        {
            StageButtonImage[i] = StageButton[i].GetComponent<Image>();
            StageButtonText[i] = StageButton[i].GetComponentInChildren<Text>();
            STageButtonStarImage[i] = StageButton[i].transform.GetChild(1).GetComponent<Image>();
        }

        for (int i = 0; i < QuestSlot.Length; i++)
        {
            QuestCountText[i] = QuestSlot[i].transform.GetChild(2).GetComponent<Text>();
            QuestGaugeImage[i] = QuestSlot[i].transform.GetChild(0).GetChild(0).GetComponent<Image>();
        }

        for (int i = 0; i < DungeonPopupSkillSlot.Length; i++)
        {
            DungeonPopupSkillSlotImage[i] = DungeonPopupSkillSlot[i].transform.GetChild(0).GetComponent<Image>();
        }

        // Slot 0 only gets its time text cached. The boss loop below starts at 1, so slot 0 has no
        // boss template.
        DungeonTimeText[0] = DungeonSlot[0].transform.GetChild(4).GetComponentInChildren<Text>();

        // Slot i loads boss template i + 1, so slot 1 shows template 2 and slot 2 shows template
        // 3.
        for (int i = 1; i < DungeonSlot.Length; i++)
        {
            DungeonImage[i] = DungeonSlot[i].transform.GetChild(0).GetChild(0).GetComponent<Image>();
            DungeonNameText[i] = DungeonSlot[i].transform.GetChild(1).GetComponent<Text>();
            DungeonGoalText[i] = DungeonSlot[i].transform.GetChild(3).GetComponentInChildren<Text>();//3
            DungeonDefText[i] = DungeonSlot[i].transform.GetChild(4).GetComponentInChildren<Text>();//4
            DungeonLimitText[i] = DungeonSlot[i].transform.GetChild(5).GetChild(0).GetComponentInChildren<Text>();//5
            DungeonLimitChar[i] = DungeonSlot[i].transform.GetChild(6).GetChild(0).GetComponent<Image>();//6
            DungeonTimeText[i] = DungeonSlot[i].transform.GetChild(7).GetComponentInChildren<Text>();//7

            BossData = BossDataMgr.GetTemplate((ushort)(i + 1));
            DungeonImage[i].sprite = Resources.Load<Sprite>("02_Image/06_monster/" + BossData.Path);
            DungeonNameText[i].text = BossData.Name;
            DungeonGoalText[i].text = GetThousandCommaText(BossData.Hp);
            DungeonDefText[i].text = BossData.Def.ToString();
            // Maps the first condition code to the limit digit shown. Codes other than 1, 2 and 12
            // leave the text as it is in the prefab.
            switch (BossData.Condition[0])
            {
                case 1:
                    DungeonLimitText[i].text = "4";
                    break;
                case 2:
                    DungeonLimitText[i].text = "3";
                    break;
                case 12:
                    DungeonLimitText[i].text = "5";
                    break;
            }
            // Maps the second condition code to one of ButtonIcon[6..8]. Any other code leaves the
            // prefab sprite unchanged.
            switch (BossData.Condition[1])
            {
                case 3:
                    DungeonLimitChar[i].sprite = ButtonIcon[6];
                    break;
                case 4:
                    DungeonLimitChar[i].sprite = ButtonIcon[7];
                    break;
                case 5:
                    DungeonLimitChar[i].sprite = ButtonIcon[8];
                    break;
            }
        }
        #endregion

        #region ShopContainer연결
        // 미리 유닛의 스크립트를 배열화해놓음
        for (int i = 0; i < UnitSlotBox.Length; i++)
        {
            UnitSlotBoxScript[i] = UnitSlotBox[i].GetComponent<UnitInSlot>();
        }

        for (int i = 0; i < UnitShopSlot.Length; ++i)
        {
            UnitShopSlotScript[i] = UnitShopSlot[i].GetComponent<UnitShopSlot>();
        }
        #endregion

        #region BuildContainer연결

        // In each build slot, child 0 holds the level text at 2, the name at 3, and the icon at 1
        // → 0.
        for (int i = 0; i < BuildSlot.Length; i++)
        {
            BuildNameText[i] = BuildSlot[i].transform.GetChild(0).GetChild(3).GetComponent<Text>();
            BuildLvText[i] = BuildSlot[i].transform.GetChild(0).GetChild(2).GetComponentInChildren<Text>();
            BuildIconImage[i] = BuildSlot[i].transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Image>();
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// Spawns or removes the 3D model for equip slot _num. Before the call the caller must set
    /// BuildData to the template for myChar.nowBuildNum[_num], because the prefab path comes from
    /// BuildData. Build id n uses cache index n - 1.
    /// </summary>
    void DrawBuild(int _num, bool _des = false)
    {
        if (!_des)
        {
            // Loads the prefab from Resources on first use and keeps it in the shared cache. Later
            // builds with the same id reuse it and only instantiate it again under BuildPos[_num].
            if (prefabManager.BuildCache[myChar.nowBuildNum[_num] - 1] == null)
            {
                prefabManager.BuildCache[myChar.nowBuildNum[_num] - 1] =
                    Resources.Load("08_Build/" + BuildData.Path) as GameObject;
                nowBuild[_num] =
                    Instantiate(prefabManager.BuildCache[myChar.nowBuildNum[_num] - 1], BuildPos[_num]);
            }
            else
            {
                nowBuild[_num] =
                    Instantiate(prefabManager.BuildCache[myChar.nowBuildNum[_num] - 1], BuildPos[_num]);
            }
        }
        else
        {
            // With _des true, only the tracked instance in nowBuild[_num] is destroyed. The cache
            // entry stays.
            Destroy(nowBuild[_num]);
        }
    }

    /// <summary>
    /// Fills the info panel for the template in BuildData. _type picks the layout: 1 is the base
    /// building, 2 is the representative unit, 3 is a skill. _num is the 1-based build id used to
    /// look up the level in myChar.buildLv.
    /// </summary>
    void BuildInfoSet(int _type, int _num = 1)
    {
        switch (_type)
        {
            // 건물
            case 1:
                BuildInfo3Text.gameObject.SetActive(true);
                BuildInfo3ValueText.gameObject.SetActive(true);
                BuildInfo4Text.gameObject.SetActive(false);
                BuildInfo4ValueText.gameObject.SetActive(false);

                // The level of build 1 is split into two counters. Level steps 1, 2, 10, 16 and 20
                // add one to the maximum, and every other step cuts production time by 0.1 s. For
                // example, at level 5 the steps 1..4 give addCount 2 and minusTime 2, so the panel
                // shows Value + 2 and DetailValue - 0.2 seconds.
                int minusTime = 0;
                int addCount = 0;
                for (int i = 1; i < myChar.buildLv[0]; i++)
                {
                    if (i == 1 || i == 2 || i == 10 || i == 16 || i == 20)
                    {
                        addCount++;
                    }
                    else
                    {
                        minusTime++;
                    }
                }


                BuildGaugeCountText.text = "X " + (BuildData.Value + addCount);
                BuildInfo1Text.text = BuildData.Info;
                BuildInfo2Text.text = "생산속도 :";
                // The subtraction is evaluated before the string concatenation, so the number is
                // computed first and the seconds suffix is then appended.
                BuildInfo2ValueText.text = BuildData.DetailValue - minusTime * 0.1 + "초";
                BuildInfo3Text.text = "최대마나량 :";
                BuildInfo3ValueText.text = (BuildData.Value + addCount) + "개";
                // Level 26 is the cap for build 1. Below it the cost is (level + 1) * 5, for
                // example 30 at level 5.
                if (myChar.buildLv[0] == 26)
                {
                    BuildUpgradeCostText.text = "Max";
                }
                else
                {
                    BuildUpgradeCostText.text = ((myChar.buildLv[_num - 1] + 1) * 5).ToString();
                }
                break;

            // 대표유닛
            case 2:
                BuildInfo3Text.gameObject.SetActive(false);
                BuildInfo3ValueText.gameObject.SetActive(false);
                BuildInfo4Text.gameObject.SetActive(false);
                BuildInfo4ValueText.gameObject.SetActive(false);

                BuildInfo1Text.text = BuildData.Info;

                // The bonus is linear in level, Value * level percent. Ids 2, 4 and 6 are labelled
                // as attack bonus and the other ids as critical attack bonus.
                BuildInfo2ValueText.text = BuildData.Value * myChar.buildLv[_num - 1] + "%";
                if (_num == 2 || _num == 4 || _num == 6)
                {
                    BuildInfo2Text.text = "공격력증가 :";
                }
                else
                {
                    BuildInfo2Text.text = "치명타공격력증가 :";
                }
                // The cap here is level 25, and the cost is (level + 1) * 4.
                if (myChar.buildLv[_num - 1] == 25)
                {
                    BuildUpgradeCostText.text = "Max";
                }
                else
                {
                    BuildUpgradeCostText.text = ((myChar.buildLv[_num - 1] + 1) * 4).ToString();
                }
                break;

            // 스킬
            case 3:
                BuildInfo3Text.gameObject.SetActive(true);
                BuildInfo3ValueText.gameObject.SetActive(true);
                BuildInfo4Text.gameObject.SetActive(true);
                BuildInfo4ValueText.gameObject.SetActive(true);

                BuildInfo1Text.text = BuildData.Info;

                BuildInfo2Text.text = "공격력 :";
                
                // Level 0 (not bought) shows the base Value. From level 1 each extra level adds
                // 0.5, so level 5 shows Value + 2 percent.
                if (myChar.buildLv[_num - 1] == 0)
                {
                    BuildInfo2ValueText.text = "공격력의 " + (BuildData.Value) + "%";
                }
                else
                {
                    BuildInfo2ValueText.text = "공격력의 " + (BuildData.Value + (myChar.buildLv[_num - 1] - 1) * 0.5f) + "%";
                }
                
                // Skills cap at level 21 and cost (level + 1) * 3.
                if (myChar.buildLv[_num - 1] == 21)
                {
                    BuildUpgradeCostText.text = "Max";
                }
                else
                {
                    BuildUpgradeCostText.text = ((myChar.buildLv[_num - 1] + 1) * 3).ToString();
                }


                // Detail 4 shows DetailValue tenths of a second as stun time, so a DetailValue of
                // 15 shows 1.5 s. Detail 5 shows a fixed gather text, and any other value shows
                // none.
                if (BuildData.Detail == 4)
                {
                    BuildInfo3Text.text = "부가기능 :";
                    BuildInfo3ValueText.text = BuildData.DetailValue * 0.1f + "초 스턴";
                }
                else if (BuildData.Detail == 5)
                {
                    BuildInfo3Text.text = "부가기능 :";
                    BuildInfo3ValueText.text = "50%확률로 적을 모음";
                }
                else
                {
                    BuildInfo3Text.text = "부가기능 :";
                    BuildInfo3ValueText.text = "없음";
                }

                BuildInfo4Text.text = "마나소모량 :";
                BuildInfo4ValueText.text = BuildData.Cost + "개";
                break;
        }
    }

    /// <summary>
    /// Handles four modes, checked in this order: _first, _change, _slot, and then the slot-button
    /// default. Only the first true flag among them is used. The modes share selectSlotNum,
    /// selectBuildNum and buildIsBuy with the rest of the class, and every mode leaves BuildData
    /// pointing at the template it displayed last.
    /// </summary>
    public void SetBuildMenu(bool _first = true, int _num = 0, bool _slot = false, bool _change = false, bool _isBuy = false)
    {
        #region 최초 한번 실행
        if (_first)
        {
            BuildInfoBox.SetActive(true);
            BuildListBox.SetActive(false);

            // 스킬 중에서 착용중인 스킬이 있다면 화면에 표기
            if (myChar.nowBuildNum[1] != 0)
            {
                // Equip slots 1 and 3 feed the two skill badges. Each badge appears only when the
                // equipped template is type 3. Its icon index is Skill - 1001, so skill 1003 uses
                // SkillIcon[2].
                BuildData = BuildDataMgr.GetTemplate((ushort)myChar.nowBuildNum[1]);

                if (BuildData.Type == 3)
                {
                    BuildSkill1.SetActive(true);
                    BuildSkill1Image.sprite = SkillIcon[BuildData.Skill - 1001];
                    BuildSkill1Text.text = "x " + BuildData.Cost;
                }
                else
                {
                    BuildSkill1.SetActive(false);
                }
            }
            else
            {
                BuildSkill1.SetActive(false);
            }

            if (myChar.nowBuildNum[3] != 0)
            {
                BuildData = BuildDataMgr.GetTemplate((ushort)myChar.nowBuildNum[3]);

                if (BuildData.Type == 3)
                {
                    BuildSkill2.SetActive(true);
                    BuildSkill2Image.sprite = SkillIcon[BuildData.Skill - 1001];
                    BuildSkill2Text.text = "x " + BuildData.Cost;
                }
                else
                {
                    BuildSkill2.SetActive(false);
                }
            }
            else
            {
                BuildSkill2.SetActive(false);
            }

            // 순서대로 착용중이라면 Instantiate하면서 UI계산
            for (int i = 0; i < BuildSlot.Length; i++)
            {
                if (myChar.nowBuildNum[i] != 0)
                {
                    // BuildData must be set before DrawBuild, which reads the prefab path from it.
                    BuildData = BuildDataMgr.GetTemplate((ushort)myChar.nowBuildNum[i]);
                    DrawBuild(i, false);
                }

                if (myChar.nowBuildNum[i] == 0)
                {
                    BuildIconImage[i].gameObject.SetActive(false);
                    BuildLvText[i].gameObject.SetActive(false);
                    BuildNameText[i].text = "-";
                }
                else
                {
                    BuildIconImage[i].gameObject.SetActive(true);
                    BuildLvText[i].gameObject.SetActive(true);
                    BuildData = BuildDataMgr.GetTemplate((ushort)myChar.nowBuildNum[i]);
                    BuildNameText[i].text = BuildData.Name;
                    // Icons and levels are indexed by build id - 1, while the name comes from the
                    // template.
                    BuildIconImage[i].sprite = BuildImage[myChar.nowBuildNum[i] - 1];
                    BuildLvText[i].text = myChar.buildLv[myChar.nowBuildNum[i] - 1].ToString();

                    // The info panel opens on slot 0. The list button is hidden there because slot
                    // 0's building cannot be swapped from this view.
                    if (i == 0)
                    {
                        BuildInfoNameText.text = BuildData.Name;
                        BuildInfoIconImage.sprite = BuildImage[myChar.nowBuildNum[i] - 1];
                        BuildInfoLvText.text = myChar.buildLv[myChar.nowBuildNum[i] - 1].ToString();
                        BuildInfoListButton.SetActive(false);
                        BuildInfoSet(1);

                    }
                }
            }
        }

        #endregion

        #region 교체 버튼을 눌렀을 때
        else if (_change)
        {
            // This mode expects the caller to have already written the new id (or 0) into
            // myChar.nowBuildNum[selectSlotNum]. The slot row and the change label are redrawn
            // from that value.
            bool isEmpty;

            if (myChar.nowBuildNum[selectSlotNum] == 0)
            {
                BuildIconImage[selectSlotNum].gameObject.SetActive(false);
                BuildLvText[selectSlotNum].gameObject.SetActive(false);

                BuildNameText[selectSlotNum].text = "-";
                BuildChangeText.text = "교체";

                isEmpty = true;
            }
            else
            {
                BuildIconImage[selectSlotNum].gameObject.SetActive(true);
                BuildLvText[selectSlotNum].gameObject.SetActive(true);

                BuildData = BuildDataMgr.GetTemplate((ushort)myChar.nowBuildNum[selectSlotNum]);

                BuildNameText[selectSlotNum].text = BuildData.Name;
                BuildIconImage[selectSlotNum].sprite = BuildImage[myChar.nowBuildNum[selectSlotNum] - 1];
                BuildLvText[selectSlotNum].text = myChar.buildLv[myChar.nowBuildNum[selectSlotNum] - 1].ToString();

                BuildChangeText.text = "빼기";

                isEmpty = false;
            }

            // BuildData was loaded only in the non-empty branch above, so the type check is
            // reached only when the slot holds a build.
            if (selectSlotNum == 1)
            {
                if (myChar.nowBuildNum[selectSlotNum] != 0)
                {
                    if (BuildData.Type == 3)
                    {
                        BuildSkill1.SetActive(true);
                        BuildSkill1Image.sprite = SkillIcon[BuildData.Skill - 1001];
                        BuildSkill1Text.text = "x " + BuildData.Cost;
                    }
                    else
                    {
                        BuildSkill1.SetActive(false);
                    }
                }
                else
                {
                    BuildSkill1.SetActive(false);
                }
            }
            else if (selectSlotNum == 3)
            {
                if (myChar.nowBuildNum[selectSlotNum] != 0)
                {
                    if (BuildData.Type == 3)
                    {
                        BuildSkill2.SetActive(true);
                        BuildSkill2Image.sprite = SkillIcon[BuildData.Skill - 1001];
                        BuildSkill2Text.text = "x " + BuildData.Cost;
                    }
                    else
                    {
                        BuildSkill2.SetActive(false);
                    }
                }
                else
                {
                    BuildSkill2.SetActive(false);
                }
            }

            // The old model is destroyed first so that a swap does not leave two models. isEmpty
            // then tells DrawBuild whether to spawn the new one.
            if (nowBuild[selectSlotNum] != null)
            {
                Destroy(nowBuild[selectSlotNum]);
            }

            DrawBuild(selectSlotNum, isEmpty);
        }
        #endregion

        #region 착용칸을 눌렀을 때
        else if (_slot)
        {
            // Selecting a build that is already equipped in any slot raises alarm 78 and stops
            // without changing the selection.
            for (int i = 0; i < myChar.nowBuildNum.Length; i++)
            {
                if (myChar.nowBuildNum[i] == _num)
                {
                    OnAlarm(78);
                    return;
                }
            }

            selectBuildNum = _num;
            BuildData = BuildDataMgr.GetTemplate((ushort)selectBuildNum);
            BuildListBox.SetActive(false);
            BuildInfoBox.SetActive(true);
            BuildInfoListButton.SetActive(true);
            BuildInfoIconImage.gameObject.SetActive(true);

            BuildInfoNameText.text = BuildData.Name;
            BuildInfoIconImage.sprite = BuildImage[selectBuildNum - 1];
            BuildInfo1Text.text = BuildData.Info;
            BuildInfoLvText.text = myChar.buildLv[selectBuildNum - 1].ToString();

            BuildInfoSet(BuildData.Type, BuildData.Index);

            // A level of 0 means the build is not owned. In that case the button offers purchase
            // and the change button is hidden; otherwise the button offers upgrade.
            if (myChar.buildLv[selectBuildNum - 1] == 0)
            {
                buildIsBuy = false;
                BuildUpgradeButtonText.text = "구매";
                BuildChageButton.SetActive(false);
            }
            else
            {
                buildIsBuy = true;
                BuildUpgradeButtonText.text = "업그레이드";
                BuildChageButton.SetActive(true);
                BuildChangeText.text = "교체";
            }
        }
        #endregion

        #region 빌드 슬롯 버튼
        else
        {
            // 비어있는 상태일 때
            if (myChar.nowBuildNum[selectSlotNum] == 0)
            {
                // 리스트에서 건축물 선택 후 업그레이드를 누름
                if (_isBuy)
                {
                    BuildData = BuildDataMgr.GetTemplate((ushort)selectBuildNum);

                    BuildInfoNameText.text = BuildData.Name;
                    BuildInfoIconImage.sprite = BuildImage[selectBuildNum - 1];
                    BuildInfo1Text.text = BuildData.Info;
                    BuildInfoLvText.text = myChar.buildLv[selectBuildNum - 1].ToString();

                    BuildInfoSet(BuildData.Type, BuildData.Index);
                    
                    buildIsBuy = true;
                    BuildChageButton.SetActive(true);
                    BuildChangeText.text = "교체";

                    BuildUpgradeButtonText.text = "업그레이드";
                }
                // 리스트에서 건축물 선택 후 업그레이드를 안누름
                else
                {
                    BuildListBox.SetActive(true);
                    BuildInfoBox.SetActive(false);
                    BuildBackButton.SetActive(false);
                    SetBuildList(false, selectSlotNum);
                }
            }
            // 비어있지 않은 상태일 때
            else
            {
                // When the call is not a purchase, the selection is reset to whatever the slot
                // holds. After a purchase the selectBuildNum chosen earlier is kept.
                if (!_isBuy)
                {
                    selectBuildNum = myChar.nowBuildNum[selectSlotNum];
                }

                BuildData = BuildDataMgr.GetTemplate((ushort)selectBuildNum);

                BuildListBox.SetActive(false);
                BuildInfoBox.SetActive(true);
                BuildInfoListButton.SetActive(true);
                BuildInfoIconImage.gameObject.SetActive(true);

                BuildInfoNameText.text = BuildData.Name;
                BuildInfoIconImage.sprite = BuildImage[selectBuildNum - 1];
                BuildInfo1Text.text = BuildData.Info;
                BuildInfoLvText.text = myChar.buildLv[selectBuildNum - 1].ToString();

                BuildInfoSet(BuildData.Type, BuildData.Index);

                // 리스트에서 건축물 선택 후 업그레이드를 안누름, inslot에서 빼기를 누름
                if (!_isBuy)
                {
                    BuildIconImage[selectSlotNum].gameObject.SetActive(true);
                    BuildLvText[selectSlotNum].gameObject.SetActive(true);

                    BuildNameText[selectSlotNum].text = BuildData.Name;
                    BuildIconImage[selectSlotNum].sprite = BuildImage[selectBuildNum - 1];
                    BuildLvText[selectSlotNum].text = myChar.buildLv[selectBuildNum - 1].ToString();

                    BuildChangeText.text = "빼기";
                }
                // inslot에서 업그레이드 혹은 물건 누르기
                else
                {
                    BuildChageButton.SetActive(true);
                    BuildChangeText.text = "교체";
                }

                buildIsBuy = true;
                BuildUpgradeButtonText.text = "업그레이드";

                // A slot holding build 1 hides both the list and change buttons, so the base
                // building stays equipped. This matches SetBuildList, which never creates a slot
                // for id 1.
                if (myChar.nowBuildNum[selectSlotNum] == 1)
                {
                    BuildInfoListButton.SetActive(false);
                    BuildChageButton.SetActive(false);
                }
                else
                {
                    BuildInfoListButton.SetActive(true);
                    BuildChageButton.SetActive(true);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// With _first it creates one list entry per template except one, giving ids i + 2. With 10
    /// templates that is 9 entries for ids 2..10. Otherwise it shows slot _num's current build in
    /// the selection header and passes the slot to every entry through Set.
    /// </summary>
    void SetBuildList(bool _first = true, int _num = 0)
    {
        // 처음 Instantiate할 때
        if (_first)
        {
            for (int i = 0; i < BuildDataMgr.GetCount() - 1; i++)
            {
                buildListSlot.Add(Instantiate(BuildSlotPrefab, BuildList.transform));
                buildListSlotScript.Add(buildListSlot[i].GetComponent<BuildSelectSlot>());
                buildListSlotScript[i].Set(true, i + 2, 0);
                buildListSlot[i].name = (i + 2).ToString();
            }
        }
        // 빼기/교체 버튼을 눌렀을 때 (첫 장착 건축물은 기본건축물)
        else
        {
            // An empty slot shows dashes and hides the image, because there is no template to
            // index BuildImage with.
            if (myChar.nowBuildNum[_num] == 0)
            {
                BuildSelectImage.gameObject.SetActive(false);
                BuildSelectText.text = "-";
                BuildSelectLvText.text = "-";
            }
            else
            {
                BuildData = BuildDataMgr.GetTemplate((ushort)myChar.nowBuildNum[_num]);
                BuildSelectImage.gameObject.SetActive(true);
                BuildSelectImage.sprite = BuildImage[myChar.nowBuildNum[_num] - 1];
                BuildSelectText.text = BuildData.Name;
                BuildSelectLvText.text = myChar.buildLv[myChar.nowBuildNum[_num] - 1].ToString();
            }

            for (int i = 0; i < buildListSlot.Count; i++)
            {
                buildListSlotScript[i].Set(false, _num, selectSlotNum);
            }
        }
    }

    #endregion


    /// <summary>
    /// Hides the AdMob banner and its placeholder, then moves the bottom bar to a local y of -750
    /// to take the freed space.
    /// </summary>
    public void EraseBanner()
    {
        Singleton<AdManager>.Instance.m_AdMob.HideBanner();
        BannerAd.SetActive(false);
        Bottom.transform.localPosition = new Vector3(0, -750, 0);
    }

    /// <summary>
    /// Each block overlay's active state mirrors myChar.isBuyPackage. _first refreshes every
    /// package, and otherwise only package _num is refreshed.
    /// </summary>
    public void SetShopPanel(bool _first = true, int _num = 0)
    {
        if (_first)
        {
            for (int i = 0; i < BlockPackage.Length; i++)
            {
                if (myChar.isBuyPackage[i])
                {
                    BlockPackage[i].SetActive(true);
                }
                else
                {
                    BlockPackage[i].SetActive(false);
                }
            }
        }
        else
        {
            if (myChar.isBuyPackage[_num])
            {
                BlockPackage[_num].SetActive(true);
            }
            else
            {
                BlockPackage[_num].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows one page of 30 stages, offset by stageGrade * 30, so at stageGrade 1 the buttons read
    /// 31..60. The normal mode compares against myChar.stage with green sprites, and _hard compares
    /// against myChar.hardStage with blue sprites. With _first false, only button _num is marked
    /// cleared.
    /// </summary>
    void SetStageUI(bool _first, bool _hard = false, int _num = 0)
    {
        if (_hard == false)
        {
            if (_first)
            {
                // Resets the scroll position of the stage list whenever the page is rebuilt.
                StageBox.transform.localPosition = Vector3.zero;
                for (int i = 0; i < StageButton.Length; i++)
                {
                    // The button name carries the stage number, and the stage-select handler can
                    // read it from there.
                    StageButton[i].name = (i + 1 + stageGrade * 30).ToString();

                    StageButtonText[i].text = (i + 1 + stageGrade * 30).ToString();

                    // A zero-based index below myChar.stage counts as cleared. The index equal to
                    // it is the current stage. Anything above is locked, with a black icon.
                    if (i + stageGrade * 30 < myChar.stage)
                    {
                        StageButtonImage[i].sprite = StageGreenButton[2];

                        STageButtonStarImage[i].sprite = Star[1];
                        STageButtonStarImage[i].color = Color.white;
                    }
                    else if (i + stageGrade * 30 == myChar.stage)
                    {
                        StageButtonImage[i].sprite = StageGreenButton[0];

                        STageButtonStarImage[i].sprite = Star[0];
                        STageButtonStarImage[i].color = Color.white;
                    }
                    else
                    {
                        StageButtonImage[i].sprite = StageGreenButton[0];

                        STageButtonStarImage[i].sprite = ButtonIcon[2];
                        STageButtonStarImage[i].color = Color.black;
                    }
                }
            }
            else
            {
                StageButtonImage[_num].sprite = StageGreenButton[2];

                STageButtonStarImage[_num].sprite = Star[1];
                STageButtonStarImage[_num].color = Color.white;
            }
        }
        else
        {
            if (_first)
            {
                StageBox.transform.localPosition = Vector3.zero;
                for (int i = 0; i < StageButton.Length; i++)
                {
                    StageButton[i].name = (i + 1 + stageGrade * 30).ToString();

                    StageButtonText[i].text = (i + 1 + stageGrade * 30).ToString();

                    if (i + stageGrade * 30 < myChar.hardStage)
                    {
                        StageButtonImage[i].sprite = StageBlueButton[2];

                        STageButtonStarImage[i].sprite = Star[1];
                        STageButtonStarImage[i].color = Color.white;
                    }
                    else if (i + stageGrade * 30 == myChar.hardStage)
                    {
                        StageButtonImage[i].sprite = StageBlueButton[0];

                        STageButtonStarImage[i].sprite = Star[0];
                        STageButtonStarImage[i].color = Color.white;
                    }
                    else
                    {
                        StageButtonImage[i].sprite = StageBlueButton[0];

                        STageButtonStarImage[i].sprite = ButtonIcon[2];
                        STageButtonStarImage[i].color = Color.black;
                    }
                }
            }
            else
            {
                StageButtonImage[_num].sprite = StageBlueButton[2];

                STageButtonStarImage[_num].sprite = Star[1];
                STageButtonStarImage[_num].color = Color.white;
            }
        }
    }

    /// <summary>
    /// Shows each quest as questCount over maxQuest, both as a fill gauge and as text, so 3 of 10
    /// reads "3/10". _all refreshes every slot, and otherwise only slot _num.
    /// </summary>
    public void SetQuestUI(bool _all, int _num = 0)
    {
        if (_all)
        {
            for (int i = 0; i < QuestSlot.Length; i++)
            {
                QuestGaugeImage[i].fillAmount = myChar.questCount[i] / myChar.maxQuest[i];
                QuestCountText[i].text = myChar.questCount[i] + "/" + myChar.maxQuest[i];
            }
        }
        else
        {
            QuestGaugeImage[_num].fillAmount = myChar.questCount[_num] / myChar.maxQuest[_num];
            QuestCountText[_num].text = myChar.questCount[_num] + "/" + myChar.maxQuest[_num];
        }
    }
}
