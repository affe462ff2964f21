/*
 * Handles lobby button presses by the clicked GameObject's name. The actions cover menu switching,
 * unit sales, building upgrades, stage and dungeon entry, shop trades, ads, sound toggles and
 * cloud save or load. Many actions take two presses. The first stores values such as goldValue,
 * couponValue or tempUnitNum and raises a popup. A later yes_btn press switches on yesType and
 * reads those stored fields to finish the action. Changes to myChar's resources and settings are
 * persisted through its matching Save method, and the click sound at the end plays only when no
 * case returned early.
 */
using UnityEngine;

public partial class LobbyManager : ManagerBase
{
	//각종 타입 버튼들 누를 때 2번째 버튼 리스너 생성
	public void OnButtonDown(GameObject _pGameObject)
	{		
		// A null sender returns at once, so no action runs and no click sound plays.
		if (_pGameObject == null)
		{
			return;
		}

		//버튼에 설정한 이름에 따라서 각각 다른 함수를 호출
		switch (_pGameObject.name)
		{
		case "unitsell_btn"://유닛 판매 버튼
			// The sold unit is the one last stored in tempUnitNum; its template supplies Grade and
			// the 1-based GradeNum used to index the per-grade count arrays.
			UnitData = UnitDataMgr.GetTemplate((ushort)tempUnitNum);
			// Selling needs a positive result from GetUnitInfo for this grade and number;
			// otherwise the alarm in the else branch is shown.
			if (myChar.GetUnitInfo(false, UnitData.Grade, UnitData.GradeNum) > 0)
			{
				// A unit placed in any of the three arrays nowAttackerNum, groupB or groupC cannot
				// be sold; the first match raises the alarm and returns before any count or coupon
				// changes.
				for (int i = 0; i < myChar.nowAttackerNum.Length; i++)
				{
					if (myChar.nowAttackerNum[i] == tempUnitNum)
					{
						OnAlarm(88);
						return;
					}
				}
				for (int i = 0; i < myChar.groupB.Length; i++)
				{
					if (myChar.groupB[i] == tempUnitNum)
					{
						OnAlarm(88);
						return;
					}
				}
				for (int i = 0; i < myChar.groupC.Length; i++)
				{
					if (myChar.groupC[i] == tempUnitNum)
					{
						OnAlarm(88);
						return;
					}
				}
				// Grades 1 to 3 are sold at once without a popup, and grades 4 to 6 only raise a
				// confirmation popup whose sale happens in the yes_btn case 18 branch.
				if (UnitData.Grade < 4)
				{
					switch (UnitData.Grade)
					{
					// Coupon payout triples per grade: 1, 5 and 15 here, then 45, 135 and 405 for
					// grades 4 to 6, matching the fourth popup argument below. For example,
					// selling a grade 2 unit with GradeNum 3 decrements Grade2Count[2] and adds 5
					// coupons.
					case 1:
						myChar.Grade1Count[UnitData.GradeNum-1]--;
						myChar.SaveGrade1Count(UnitData.GradeNum-1);
						myChar.coupon += 1f;
						break;
					case 2:
						myChar.Grade2Count[UnitData.GradeNum-1]--;
						myChar.SaveGrade2Count(UnitData.GradeNum-1);
						myChar.coupon += 5f;
						break;
					case 3:
						myChar.Grade3Count[UnitData.GradeNum-1]--;
						myChar.SaveGrade3Count(UnitData.GradeNum-1);
						myChar.coupon += 15f;
						break;
					}
					// After the sale, the coupon total is saved, the unit info view is redrawn for
					// the same unit number, and the unit list is reopened on the sold unit's
					// grade.
					OnAlarm(87);
					myChar.SaveCoupon();
					OnUnitInfoButton(tempUnitNum, true);
					SetUnitMenu(false, UnitData.Grade);
				}
				else
				{
					// Any grade above 6 matches no case here, so nothing happens beyond the click
					// sound.
					switch (UnitData.Grade)
					{
					case 4:
						OnPopup(2, 86, 18, 45, 3);
						break;
					case 5:
						OnPopup(2, 86, 18, 135, 3);
						break;
					case 6:
						OnPopup(2, 86, 18, 405, 3);
						break;
					}
				}
			}
			else
			{
				OnAlarm(85);
			}
			break;
		// The three dungeon group buttons differ only in the group number 1 to 3, which is stored
		// in nowGroup and passed to SetUnitCount before the dungeon panel is redrawn.
		case "dungeongroupa_btn"://던전 부대A 버튼
			myChar.nowGroup = 1;
			SetUnitCount(1);
			SetDungeonPanel(0, true);
			break;
		case "dungeongroupb_btn"://던전 부대B 버튼
			myChar.nowGroup = 2;
			SetUnitCount(2);
			SetDungeonPanel(0, true);
			break;
		case "dungeongroupc_btn"://던전 부대C 버튼
			myChar.nowGroup = 3;
			SetUnitCount(3);
			SetDungeonPanel(0, true);
			break;
		// The stage group buttons follow the same pattern as the dungeon ones but redraw the stage
		// panel instead.
		case "stagegroupa_btn":	//스테이지 부대 A 버튼
			myChar.nowGroup = 1;
			SetUnitCount(1);
			SetStagePanel(0, true);
			break;
		case "stagegroupb_btn":	//스테이지 부대 B 버튼
			myChar.nowGroup = 2;
			SetUnitCount(2);
			SetStagePanel(0, true);
			break;
		case "stagegroupc_btn":	//스테이지 부대 C 버튼
			myChar.nowGroup = 3;
			SetUnitCount(3);
			SetStagePanel(0, true);
			break;
		// Choosing a group for unit editing stores nowGroup, then rebuilds the slots and the grade
		// 1 unit list.
		case "unitgroupa_btn": //유닛 변경 부대A 버튼
			myChar.nowGroup = 1;
			SetUnitSlot(true);
			SetUnitMenu(false, 1);
			break;
		case "unitgroupb_btn": //유닛 변경 부대B 버튼
			myChar.nowGroup = 2;
			SetUnitSlot(true);
			SetUnitMenu(false, 1);
			break;
		case "unitgroupc_btn": //유닛 변경 부대C 버튼
			myChar.nowGroup = 3;
			SetUnitSlot(true);
			SetUnitMenu(false, 1);
			break;
		case "eventok_btn": //이벤트 확인 버튼	
			SetEventPanel(false, 0);
			break;
		case "cafe_btn":	//카페로 가기 버튼
			Application.OpenURL("http://cafe.example/gamecommunity");
			break;
		case "coupon_btn": //쿠폰 입력 버튼
			CouponPanel.SetActive(true);
			// The input field is cleared each time the panel opens, so a previous entry is not
			// carried over into CouponCheck.
			CouponInput.text = string.Empty;
			break;
		case "couponok_btn": //쿠폰입력 확인버튼
			CouponCheck();
			break;
		case "couponexit_btn": //쿠폰입력 종료버튼
			CouponPanel.SetActive(false);
			break;
		case "buildchange_btn": //건물 변경버튼
			// Works as a toggle: pressing change on the building already in the selected slot
			// empties the slot (0), otherwise that building is placed there; the slot is saved
			// either way.
			if (myChar.nowBuildNum[selectSlotNum] == selectBuildNum)
			{
				myChar.nowBuildNum[selectSlotNum] = 0;
			}
			else
			{
				myChar.nowBuildNum[selectSlotNum] = selectBuildNum;
			}
			myChar.SaveNowBuildNum(selectSlotNum);
			SetBuildMenu(false, 0, false, true, false);
			break;
		case "buildupgrade_btn": //건물 업그레이드 버튼
			// The building type chooses the level cap and cost multiplier: type 1 caps at 26 and
			// costs (level+1)*5 cubic, type 2 caps at 25 with *4, type 3 caps at 21 with *3. For
			// example, a type 1 building at level 4 costs (4+1)*5 = 25 cubic to reach level 5.
			BuildData = BuildDataMgr.GetTemplate((ushort)selectBuildNum);
			if (BuildData.Type == 1)
			{
				// buildLv is indexed by selectBuildNum-1, so building numbers start at 1.
				if (myChar.buildLv[selectBuildNum-1] >= 26)
				{
					OnAlarm(44);
					return;
				}
				if (myChar.cubic < (myChar.buildLv[selectBuildNum-1]+1)*5)
				{
					OnAlarm(17);
					return;
				}
				// Cubic is deducted only after both the cap and the balance checks pass; either
				// failure returns before any state changes.
				myChar.cubic -= (myChar.buildLv[selectBuildNum-1]+1)*5;
			}
			else if (BuildData.Type == 2)
			{
				if (myChar.buildLv[selectBuildNum-1] >= 25)
				{
					OnAlarm(44);
					return;
				}
				if (myChar.cubic < (myChar.buildLv[selectBuildNum-1]+1)*4)
				{
					OnAlarm(17);
					return;
				}
				myChar.cubic -= (myChar.buildLv[selectBuildNum-1]+1)*4;
			}
			else if (BuildData.Type == 3)
			{
				if (myChar.buildLv[selectBuildNum-1] >= 21)
				{
					OnAlarm(44);
					return;
				}
				if (myChar.cubic < (myChar.buildLv[selectBuildNum-1]+1)*3)
				{
					OnAlarm(17);
					return;
				}
				myChar.cubic -= (myChar.buildLv[selectBuildNum-1]+1)*3;
			}
			// The level is raised and saved before the menu refresh below, so the refreshed menu
			// shows the new level.
			myChar.buildLv[selectBuildNum-1]++;
			myChar.SaveBuildLv(selectBuildNum-1);
			PlayEffectSound(3, 0.7f, false);
			OnAlarm(37);
			// The refresh depends on whether the building is owned (buildIsBuy) and on whether it
			// is the one placed in the selected slot, which picks the SetBuildMenu arguments.
			if (!buildIsBuy)
			{
				SetBuildMenu(false, selectBuildNum, false, false, true);
			}
			else
			{
				if (myChar.nowBuildNum[selectSlotNum] == selectBuildNum)
				{
					SetBuildMenu(false, selectSlotNum, false, false, false);
				}
				else
				{
					SetBuildMenu(false, selectSlotNum, false, false, true);
				}
			}
			SetResourceUI(true);
			// The new cubic total is saved after the resource display has been updated.
			myChar.SaveCubic();
			break;
		case "buildlistback_btn": //건물 리스트 나가기
			BuildInfoBox.SetActive(true);
			BuildListBox.SetActive(false);
			break;
		case "buildlist_btn": //건물 리스트 버튼
			BuildInfoBox.SetActive(false);
			BuildListBox.SetActive(true);
			BuildBackButton.SetActive(true);
			SetBuildList(false, selectSlotNum);
			break;
		case "build_btn": //건설버튼
			// Every bottom-menu button here works the same way: if its own menu is open, pressing
			// it closes that menu and MiddleMenu; otherwise the shared MiddleMenu is shown, the
			// sibling menus are hidden and this one opens. The index passed to SetBottomMenu
			// varies by menu: stage 0, unit 1, mix 2, upgrade 3, dungeon 4, build 5, shop 6,
			// setting 7.
			if (BuildMenu.activeSelf)
			{
				BuildMenu.SetActive(false);
				MiddleMenu.SetActive(false);
				SetBottomMenu(false, 0);
			}
			else
			{
				if (!MiddleMenu.activeSelf) MiddleMenu.SetActive(true);
				StageMenu.SetActive(false);
				UnitMenu.SetActive(false);
				UpgradeMenu.SetActive(false);
				DungeonMenu.SetActive(false);
				ShopMenu.SetActive(false);
				QuestMenu.SetActive(false);
				BuildMenu.SetActive(true);
				MixMenu.SetActive(false);
				SettingMenu.SetActive(false);
				SetBuildMenu(false, 0, false, false, false);
				SetBottomMenu(true, 5);
				SetBuffDisplay(false);
			}
			break;
		case "buildexit_btn": //건설 종료버튼
			BuildMenu.SetActive(false);
			MiddleMenu.SetActive(false);
			break;
		// The previous and help buttons make the same SetTutorial call; only next passes false as
		// the third argument.
		case "tutorialprev_btn": //튜토리얼 이전버튼
			SetTutorial(true, false, true);
			break;
		case "tutorialnext_btn": //튜토리얼 다음버튼
			SetTutorial(true, false, false);
			break;
		case "help_btn": //튜토리얼 보기버튼
			SetTutorial(true, false, true);
			break;
		case "tutorialend_btn": //튜토리얼 끄기버튼
			SetTutorial(false, false, true);
			// The tutorial-done flag is set and saved only the first time, so later closings do
			// not write it again.
			if (!myChar.lobbyTutorial)
			{
				myChar.lobbyTutorial = true;
				myChar.SaveLobbyTutorial();
			}
			break;
		case "normalstage_btn": //노말 스테이지 버튼
			isHardStage = false;
			// stageGrade is the 30-stage page that holds the current progress, capped at 3 for
			// normal stages. For example, stage 95 gives 95/30 = 3, and stage 120 gives 4, which
			// is clamped to 3.
			if ((int)myChar.stage / 30 == 4)
			{
				stageGrade = 3;
			}
			else
			{
				stageGrade = (int)myChar.stage / 30;
			}
			SetStageUI(true, false, 0);
			break;
		case "hardstage_btn": //하드 스테이지 버튼
			isHardStage = true;
			// Hard stages have two pages (0 and 1): hardStage 65 gives 65/30 = 2, which is clamped
			// to 1.
			if ((int)myChar.hardStage / 30 == 2)
			{
				stageGrade = 1;
			}
			else
			{
				stageGrade = (int)myChar.hardStage / 30;
			}
			SetStageUI(true, isHardStage, 0);
			break;
		case "book_btn": //도감 버튼
			BookPanel.SetActive(true);
			bookPage = 1;
			SetBook(false);
			break;
		case "bookexit_btn": //도감 종료버튼
			BookPanel.SetActive(false);
			break;
		case "buffdisplay_btn":	//버프 보기 버튼
			// Opening the buff display also recomputes skills and total damage before showing
			// nowTotDamage; closing it only hides it.
			if (!buffDisplayOn)
			{
				SetBuffDisplay(true);
				SetSkillDisplay();
				SetTotDamage();
				TotDamageText.text = myChar.nowTotDamage.ToString();
			}
			else
			{
				SetBuffDisplay(false);
			}
			break;
		case "login_btn": 
			//구글계정 연동하기
			if (myChar.isPlatformLogin != 1)
			{
				Singleton<GoogleManager>.Instance.Login();
			}
			break;
		case "canfieldclick_btn": //배경 터치 설정 버튼
			if (myChar.canFieldClick)
			{
				myChar.canFieldClick = false;
			}
			else if (!myChar.canFieldClick)
			{
				myChar.canFieldClick = true;
			}
			// The field-touch flag is flipped first, so SetFieldTouch applies the new value before
			// it is saved.
			SetFieldTouch();
			myChar.SaveCanFieldClick();
			break;
		case "stageprev_btn": //스테이지 사진 이전버튼
			// Paging stays inside 0 to 3 for normal stages and 0 to 1 for hard stages, matching
			// the clamps used when the stage buttons open.
			if (stageGrade > 0)
			{
				stageGrade--;
				SetStageUI(true, isHardStage, 0);
			}
			break;
		case "stagenext_btn": //스테이지 사진 다음버튼
			if (isHardStage)
			{
				if (stageGrade < 1)
				{
					stageGrade++;
					SetStageUI(true, isHardStage, 0);
				}
			}
			else
			{
				if (stageGrade < 3)
				{
					stageGrade++;
					SetStageUI(true, isHardStage, 0);
				}
			}
			break;
		case "ticket10buy_gold": //금화 -> 티켓 구매 10장
			// Gold-to-ticket offers only set the price and reward here. The yes_btn case 10 branch
			// later reads goldValue and couponValue, so these fields must stay unchanged until
			// that press. For example, the last offer turns 20000 gold into 240 tickets.
			goldValue = 1000;
			couponValue = 10;
			OnPopup(2, 19, 10, 10, 3);
			break;
		case "ticket25buy_gold": //금화 -> 티켓 구매 25장
			goldValue = 2000;
			couponValue = 22;
			OnPopup(2, 19, 10, 22, 3);
			break;
		case "ticket50buy_gold": //금화 -> 티켓 구매 50장
			goldValue = 3000;
			couponValue = 33;
			OnPopup(2, 19, 10, 33, 3);
			break;
		case "ticket100buy_gold": //금화 -> 티켓 구매 100장
			goldValue = 10000;
			couponValue = 115;
			OnPopup(2, 19, 10, 115, 3);
			break;
		case "ticket200buy_gold": //금화 -> 티켓 구매 200장
			goldValue = 20000;
			couponValue = 240;
			OnPopup(2, 19, 10, 240, 3);
			break;
		case "gold1buy_heart": //하트 -> 금화 구매 1
			// Heart-to-gold offers store heartValue and goldValue for the yes_btn case 13 branch.
			goldValue = 5000;
			heartValue = 50;
			OnPopup(2, 19, 13, 5000, 1);
			break;
		case "gold2buy_heart": //하트 ->금화 구매 2
			goldValue = 11000;
			heartValue = 100;
			OnPopup(2, 19, 13, 11000, 1);
			break;
		case "ticket70buy_heart": //하트 -> 티켓 구매 70장
			// Heart-to-ticket offers store heartValue and couponValue for the yes_btn case 11
			// branch.
			heartValue = 50;
			couponValue = 70;
			OnPopup(2, 19, 11, 70, 3);
			break;
		case "ticket150buy_heart": //하트 -> 티켓 구매 150장
			heartValue = 100;
			couponValue = 150;
			OnPopup(2, 19, 11, 150, 3);
			break;
		case "ticket350buy_heart": //하트 -> 티켓 구매 350장
			heartValue = 200;
			couponValue = 350;
			OnPopup(2, 19, 11, 350, 3);
			break;
		case "treasuregacha_btn": //뽑기 버튼
			OnPopup(2, 46, 9, 200, 2);
			break;
		case "bgm_btn": //bgm버튼
			if (myChar.bgmMute)
			{
				myChar.bgmMute = false;
			}
			else if (!myChar.bgmMute)
			{
				myChar.bgmMute = true;
			}
			// The mute flag is flipped, then the icon and the background music are updated before
			// the setting is saved.
			SetSoundIcon(true);
			SetBgmSound();
			myChar.SaveBgmMute();
			break;
		case "effectsound_btn": //효과사운드 버튼
			if (myChar.effectSoundMute)
			{
				myChar.effectSoundMute = false;
			}
			else if (!myChar.effectSoundMute)
			{
				myChar.effectSoundMute = true;
			}
			// Only the icon is refreshed for effect sounds, since no player needs restarting.
			SetSoundIcon(false);
			myChar.SaveEffectSoundMute();
			break;
		case "achievement_btn": //업적창
			Singleton<GoogleManager>.Instance.ShowAchievements();
			break;
		case "ranking_btn": //랭킹창
			Singleton<GoogleManager>.Instance.ShowLeaderboard();
			break;
		case "save_btn": //세이브 버튼
			OnPopup(4, 29, 14, 0, 0);
			break;
		case "load_btn": //로드 버튼
			OnPopup(4, 30, 15, 0, 0);
			break;
		case "skillpanelexit_btn": //스킬 판넬 나가기 버튼 
			SkillPanel.SetActive(false);
			break;
		case "unitpanellvup_btn": //유닛레벨업 버튼
			OnUnitLevelUp(tempUnitNum);
			break;
		case "setting_btn": //설정 버튼
			if (SettingMenu.activeSelf)
			{
				SettingMenu.SetActive(false);
				MiddleMenu.SetActive(false);
				SetBottomMenu(false, 0);
			}
			else
			{
				if (!MiddleMenu.activeSelf) MiddleMenu.SetActive(true);
				StageMenu.SetActive(false);
				UnitMenu.SetActive(false);
				UpgradeMenu.SetActive(false);
				DungeonMenu.SetActive(false);
				ShopMenu.SetActive(false);
				QuestMenu.SetActive(false);
				MixMenu.SetActive(false);
				SettingMenu.SetActive(true);
				BuildMenu.SetActive(false);
				SetBottomMenu(true, 7);
				SetBuffDisplay(false);
			}
			break;
		case "ad_gold": //광고 버튼 금화
			// An ad is offered only when its cooldown timer is exactly 0; the gold, heart, cubic
			// and ticket ad buttons all share this check and the same alarm.
			if (myChar.goldAdTime == 0)
			{
				OnPopup(2, 35, 6, 1000, 1);
			}
			else
			{
				OnAlarm(25);
			}
			break;
		case "ad_heart": //광고 버튼 하트
			if (myChar.heartAdTime == 0)
			{
				OnPopup(2, 35, 7, 20, 2);
			}
			else
			{
				OnAlarm(25);
			}
			break;
		case "ad_cubic": //광고 버튼 큐빅
			if (myChar.cubicAdTime == 0)
			{
				OnPopup(2, 35, 16, 3, 4);
			}
			else
			{
				OnAlarm(25);
			}
			break;
		case "stagemenu_btn": //스테이지 메뉴 버튼
			if (StageMenu.activeSelf)
			{
				StageMenu.SetActive(false);
				MiddleMenu.SetActive(false);
				SetBottomMenu(false, 0);
			}
			else
			{
				if (!MiddleMenu.activeSelf) MiddleMenu.SetActive(true);
				// Opening the stage menu always starts on normal stages. SetStageUI runs after the
				// if/else, so it is called when the menu closes as well.
				isHardStage = false;
				StageMenu.SetActive(true);
				UnitMenu.SetActive(false);
				UpgradeMenu.SetActive(false);
				DungeonMenu.SetActive(false);
				ShopMenu.SetActive(false);
				QuestMenu.SetActive(false);
				MixMenu.SetActive(false);
				SettingMenu.SetActive(false);
				BuildMenu.SetActive(false);
				SetBottomMenu(true, 0);
				SetBuffDisplay(false);
				SetStageTime();
			}		
			SetStageUI(true, false, 0);
			break;
		case "unitmenu_btn": //유닛 메뉴 버튼
			if (UnitMenu.activeSelf)
			{
				UnitMenu.SetActive(false);
				MiddleMenu.SetActive(false);
				SetBottomMenu(false, 0);
			}
			else
			{
				if (!MiddleMenu.activeSelf) MiddleMenu.SetActive(true);
				StageMenu.SetActive(false);
				UnitMenu.SetActive(true);
				UpgradeMenu.SetActive(false);
				DungeonMenu.SetActive(false);
				ShopMenu.SetActive(false);
				QuestMenu.SetActive(false);
				MixMenu.SetActive(false);
				SettingMenu.SetActive(false);
				BuildMenu.SetActive(false);
				// Opening the unit menu resets the edited group to 1.
				myChar.nowGroup = 1;
				SetUnitSlot(true);
				SetUnitMenu(false, 1);
				SetBottomMenu(true, 1);
				SetBuffDisplay(false);
			}
			break;
		case "upgrademenu_btn": //업그레이드 메뉴 버튼
			if (UpgradeMenu.activeSelf)
			{
				UpgradeMenu.SetActive(false);
				MiddleMenu.SetActive(false);
				SetBottomMenu(false, 0);
			}
			else
			{
				if (!MiddleMenu.activeSelf) MiddleMenu.SetActive(true);
				StageMenu.SetActive(false);
				UnitMenu.SetActive(false);
				UpgradeMenu.SetActive(true);
				DungeonMenu.SetActive(false);
				ShopMenu.SetActive(false);
				QuestMenu.SetActive(false);
				MixMenu.SetActive(false);
				SettingMenu.SetActive(false);
				BuildMenu.SetActive(false);
				// The tribe list is scrolled back to its start each time the upgrade menu opens.
				UpgradeTribeBox.transform.localPosition = Vector3.zero;
				SetUpgradePanel(true, 0, 0);
				UpgradeTribeMenu.SetActive(true);
				UpgradeTreasureMenu.SetActive(false);
				SetBottomMenu(true, 3);
				SetBuffDisplay(false);
			}
			break;
		case "tribe_btn": //종족 버튼
			UpgradeTribeMenu.SetActive(true);
			UpgradeTreasureMenu.SetActive(false);
			UpgradeTribeBox.transform.localPosition = Vector3.zero;
			break;
		case "treasure_btn": //보물 버튼
			UpgradeTribeMenu.SetActive(false);
			UpgradeTreasureMenu.SetActive(true);
			SetTreasureUI(false);
			UpgradeTreasureBox.transform.localPosition = Vector3.zero;
			break;
		case "dungeonmenu_btn": //던전 메뉴 버튼
			if (DungeonMenu.activeSelf)
			{
				DungeonMenu.SetActive(false);
				MiddleMenu.SetActive(false);
				SetBottomMenu(false, 0);
			}
			else
			{
				if (!MiddleMenu.activeSelf) MiddleMenu.SetActive(true);
				StageMenu.SetActive(false);
				UnitMenu.SetActive(false);
				UpgradeMenu.SetActive(false);
				DungeonMenu.SetActive(true);
				ShopMenu.SetActive(false);
				QuestMenu.SetActive(false);
				MixMenu.SetActive(false);
				SettingMenu.SetActive(false);
				BuildMenu.SetActive(false);
				SetBottomMenu(true, 4);
				SetDungeonUI();
				SetBuffDisplay(false);
			}
			break;
		case "shopmenu_btn": //상점 메뉴 버튼
			if (ShopMenu.activeSelf)
			{
				ShopMenu.SetActive(false);
				MiddleMenu.SetActive(false);
				SetBottomMenu(false, 0);
			}
			else
			{
				if (!MiddleMenu.activeSelf) MiddleMenu.SetActive(true);
				StageMenu.SetActive(false);
				UnitMenu.SetActive(false);
				UpgradeMenu.SetActive(false);
				DungeonMenu.SetActive(false);
				ShopMenu.SetActive(true);
				QuestMenu.SetActive(false);
				MixMenu.SetActive(false);
				SettingMenu.SetActive(false);
				BuildMenu.SetActive(false);
				// The shop always opens on the unit tab, with the gold and cubic tabs hidden.
				ShopUnitMenu.SetActive(true);
				ShopGoldMenu.SetActive(false);
				ShopDiaMenu.SetActive(false);
				SetUnitShopPanel(false, false);
				SetBottomMenu(true, 6);
				SetBuffDisplay(false);
			}
			break;
		case "questmenu_btn": //퀘스트 메뉴 버튼
			if (QuestMenu.activeSelf)
			{
				QuestMenu.SetActive(false);
				MiddleMenu.SetActive(false);
				SetBottomMenu(false, 0);
			}
			else
			{
				if (!MiddleMenu.activeSelf) MiddleMenu.SetActive(true);
				StageMenu.SetActive(false);
				UnitMenu.SetActive(false);
				UpgradeMenu.SetActive(false);
				DungeonMenu.SetActive(false);
				ShopMenu.SetActive(false);
				QuestMenu.SetActive(true);
				MixMenu.SetActive(false);
				SettingMenu.SetActive(false);
				BuildMenu.SetActive(false);
				SetQuestUI(true, 0);
				SetBuffDisplay(false);
			}
			break;
		case "questexit_btn": //퀘스트 메뉴 종료버튼
			QuestMenu.SetActive(false);
			MiddleMenu.SetActive(false);
			break;
		case "mixmenu_btn": //소환 메뉴 버튼
			if (MixMenu.activeSelf)
			{
				MixMenu.SetActive(false);
				MiddleMenu.SetActive(false);
				SetBottomMenu(false, 0);
			}
			else
			{
				if (!MiddleMenu.activeSelf) MiddleMenu.SetActive(true);
				StageMenu.SetActive(false);
				UnitMenu.SetActive(false);
				UpgradeMenu.SetActive(false);
				DungeonMenu.SetActive(false);
				ShopMenu.SetActive(false);
				QuestMenu.SetActive(false);
				MixMenu.SetActive(true);
				SettingMenu.SetActive(false);
				BuildMenu.SetActive(false);
				GachaBox.SetActive(true);
				UnitBox.SetActive(false);
				SetADPanel(2);
				SetResourceUI(false);
				SetBottomMenu(true, 2);
				SetBuffDisplay(false);
			}
			break;
		case "shopgold_btn": //상점 메뉴 금화
			ShopGoldMenu.SetActive(true);
			ShopDiaMenu.SetActive(false);
			ShopUnitMenu.SetActive(false);
			// The gold tab refreshes the ad panels 0, 1 and 3; the mix menu and gacha tab refresh
			// panel 2.
			SetADPanel(0);
			SetADPanel(1);
			SetADPanel(3);
			break;
		case "shopdia_btn": //상점 메뉴 큐빅
			ShopDiaMenu.SetActive(true);
			ShopGoldMenu.SetActive(false);
			ShopUnitMenu.SetActive(false);
			break;
		case "shopunit_btn": //상점 메뉴 유닛
			ShopUnitMenu.SetActive(true);
			ShopGoldMenu.SetActive(false);
			ShopDiaMenu.SetActive(false);
			SetUnitShopPanel(false, false);
			break;
		case "gachamenu_btn": //뽑기 버튼
			GachaBox.SetActive(true);
			UnitBox.SetActive(false);
			SetADPanel(2);
			SetResourceUI(false);
			break;
		case "gachaexit_btn":
			GachaPanel.SetActive(false);
			break;
		case "dungeonin_btn":
			// gameMode and nextScene are written before the scene change, so they are in place
			// when LoadingScene starts.
			myChar.gameMode = GameIndex.Boss;
			myChar.nextScene = "GameScene";
			UnityEngine.SceneManagement.SceneManager.LoadScene("LoadingScene");					
			break;
		case "dungeonexit_btn":
			DungeonPanel.SetActive(false);
			break;
		case "stageexit_btn":
			StagePanel.SetActive(false);
			break;
		case "stagein_btn":
			// Entering needs at least one unit. Normal and hard stages may be entered up to one
			// beyond the stored progress; for example, with stage 12, stage 13 is allowed and 14
			// is refused. Hard stages also require stageTime to have reached 0.
			if (myChar.nowUnitCount < 1)
			{
				OnAlarm(43);
				return;
			}
			if (isHardStage)
			{
				if (tempStageNum > (int)myChar.hardStage+1)
				{
					OnAlarm(40);
					return;
				}
				if (myChar.stageTime > 0)
				{
					OnAlarm(25);
					return;
				}
				myChar.gameMode = GameIndex.Hard;
			}
			else if (!isHardStage)
			{
				if (tempStageNum > (int)myChar.stage+1)
				{
					OnAlarm(40);
					return;
				}
				myChar.gameMode = GameIndex.Normal;
			}
			// repeat is cleared so that a single run is started, unlike the infinite-stage paths,
			// which set it to true.
			myChar.repeat = false;
			myChar.nextScene = "GameScene";
			UnityEngine.SceneManagement.SceneManager.LoadScene("LoadingScene");
			break;
		case "infinitestagein_btn":
			// Repeat play is refused for a stage beyond the stored progress. Without the first
			// package, a popup is raised instead, and the yes_btn case 17 branch charges 20 hearts
			// to start the repeat run.
			if (myChar.nowStage > (int)myChar.stage)
			{
				OnAlarm(49);
				return;
			}
			if (myChar.nowUnitCount < 1)
			{
				OnAlarm(43);
				return;
			}
			if (!myChar.isBuyPackage[0])
			{
				OnPopup(2, 83, 17, 20, 2);
			}
			else
			{
				myChar.repeat = true;
				myChar.gameMode = GameIndex.Normal;
				myChar.nextScene = "GameScene";
				UnityEngine.SceneManagement.SceneManager.LoadScene("LoadingScene");
			}
			break;
		// Jumps from the stage or dungeon panel to the unit menu without resetting nowGroup, so
		// the group selected on that panel stays in effect.
		case "stageunit_btn":
			StagePanel.SetActive(false);
			StageMenu.SetActive(false);
			UnitMenu.SetActive(true);
			UpgradeMenu.SetActive(false);
			DungeonMenu.SetActive(false);
			ShopMenu.SetActive(false);
			QuestMenu.SetActive(false);
			SetUnitSlot(true);
			SetUnitMenu(false, 1);
			SetBottomMenu(true, 1);
			break;
		case "dungeonunit_btn":
			DungeonPanel.SetActive(false);
			StageMenu.SetActive(false);
			UnitMenu.SetActive(true);
			UpgradeMenu.SetActive(false);
			DungeonMenu.SetActive(false);
			ShopMenu.SetActive(false);
			QuestMenu.SetActive(false);
			SetUnitSlot(true);
			SetUnitMenu(false, 1);
			SetBottomMenu(true, 1);
			break;
		case "unitexit_btn":
			UnitPanel.SetActive(false);
			break;
		case "unitgomix_btn":
			// Grade 1 units are refused here; other grades open the mix menu on the unit box for
			// tempGrade.
			if (tempGrade == 1)
			{
				OnAlarm(77);
				return;
			}
			UnitPanel.SetActive(false);
			MiddleMenu.SetActive(true);
			BookPanel.SetActive(false);
			StageMenu.SetActive(false);
			UnitMenu.SetActive(false);
			UpgradeMenu.SetActive(false);
			DungeonMenu.SetActive(false);
			ShopMenu.SetActive(false);
			QuestMenu.SetActive(false);
			MixMenu.SetActive(true);
			GachaBox.SetActive(false);
			UnitBox.SetActive(true);
			SetMixMenu(false, tempGrade, false);
			SetBottomMenu(true, 2);
			break;
		case "yes_btn":
			// yesType selects the action confirmed by this press. Branches that return early skip
			// both the popup close at the end and the click sound.
			switch (yesType)
			{
			case 1:
				// A free refresh restarts unitShopTime at 1800 and clears the free flag; otherwise
				// a refresh costs 10 hearts.
				if (myChar.unitShopChange)
				{
					myChar.unitShopTime = 1800;
					myChar.unitShopChange = false;
					myChar.SaveUnitShopChange();
					myChar.SaveUnitShopTime();
					SetUnitShopPanel(false, true);
				}
				else
				{
					if (myChar.heart >= 10f)
					{
						myChar.heart -= 10f;
						myChar.SaveHeart();
						SetUnitShopPanel(false, true);
						SetResourceUI(true);
					}
					else
					{
						OnAlarm(27);
						return;
					}
				}
				break;
			case 2:
				TempMixSlot.GetComponent<UnitSlot>().Make(false);
				break;
			case 3:
				TempBuySlot.GetComponent<UnitShopSlot>().Buy();
				break;
			case 4:
				// OnApplicationQuit is called directly before the process is killed, because
				// killing the process skips Unity's normal quit sequence.
				OnApplicationQuit();
				System.Diagnostics.Process.GetCurrentProcess().Kill();
				break;
			case 5:
				// adRewardNum records which reward the ad grants (0, 1, 2 here and 3 in case 16)
				// and is set before the ad starts.
				myChar.adRewardNum = 0;
				Singleton<AdManager>.Instance.m_UnityAd.MainAd();
				break;
			case 6:
				myChar.adRewardNum = 1;
				Singleton<AdManager>.Instance.m_UnityAd.MainAd();				
				break;
			case 7:
				myChar.adRewardNum = 2;
				Singleton<AdManager>.Instance.m_UnityAd.MainAd();
				break;
			case 8:
				// Here Gacha runs before the coupons are deducted; the one-more path below deducts
				// first.
				if (myChar.coupon >= tempGachaCost)
				{
					Gacha(gachaNum);
					myChar.coupon -= tempGachaCost;
					myChar.SaveCoupon();
					SetResourceUI(false);
				}
				else
				{
					OnAlarm(47);
				}
				break;
			case 9:
				// At least 200 hearts are required to call GetTreasure; no hearts are deducted in
				// this method.
				if (myChar.heart >= 200)
				{
					GetTreasure();
				}
				else
				{
					OnAlarm(27);
				}			
				break;
			case 10:
				// Both sides of the trade change and are saved together, so a failed balance check
				// leaves coupons and money untouched.
				if (myChar.money >= goldValue)
				{
					myChar.coupon += couponValue;
					myChar.money -= goldValue;
					myChar.SaveCoupon();
					myChar.SaveMoney();
					SetResourceUI(true);					
					OnAlarm(37);
					PlayEffectSound(3, 0.7f, false);
				}
				else
				{
					OnAlarm(26);
				}
				break;
			case 11:
				if (myChar.heart >= heartValue)
				{
					myChar.coupon += couponValue;
					myChar.heart -= heartValue;
					myChar.SaveCoupon();
					myChar.SaveHeart();
					SetResourceUI(true);
					OnAlarm(37);
					PlayEffectSound(3, 0.7f, false);
				}
				else
				{
					OnAlarm(27);
				}
				break;
			case 12:
				TempMixSlot.GetComponent<UnitSlot>().Make(true);
				break;
			case 13:
				if (myChar.heart >= heartValue)
				{
					myChar.money += goldValue;
					myChar.heart -= heartValue;
					myChar.SaveMoney();
					myChar.SaveHeart();
					SetResourceUI(true);					
					OnAlarm(37);
					PlayEffectSound(3, 0.7f, false);
				}
				else
				{
					OnAlarm(27);
				}
				break;
			case 14: //세이브
				// Cloud save and load need an authenticated Social user. cloudsave records the
				// direction (true for save, false for load) before the loading overlay and the
				// call start.
				if (!Social.localUser.authenticated)
				{
					OnAlarm(60);
				}
				else
				{
					cloudsave = true;
					OnLoading(true);
					Singleton<GoogleManager>.Instance.AutoSave();
				}
				break;
			case 15: //로드
				if (!Social.localUser.authenticated)
				{
					OnAlarm(60);
				}
				else
				{
					cloudsave = false;
					OnLoading(true);
					Singleton<GoogleManager>.Instance.AutoLoad();
				}
				break;
			case 16:
				myChar.adRewardNum = 3;
				Singleton<AdManager>.Instance.m_UnityAd.MainAd();
				break;
			case 17:
				if (myChar.heart >= 20)
				{
					myChar.heart -= 20f;
					myChar.SaveHeart();
					myChar.repeat = true;
					myChar.gameMode = GameIndex.Normal;
					myChar.nextScene = "GameScene";
					UnityEngine.SceneManagement.SceneManager.LoadScene("LoadingScene");
				}
				else
				{
					OnAlarm(27);
				}
				break;
			case 18:
				// This confirms a grade 4 to 6 sale from the unit sell button. The group checks
				// are repeated because the unit may have been placed in a group while the popup
				// was open.
				UnitData = UnitDataMgr.GetTemplate((ushort)tempUnitNum);
				for (int i = 0; i < myChar.nowAttackerNum.Length; i++)
				{
					if (myChar.nowAttackerNum[i] == tempUnitNum)
					{
						OnAlarm(88);
						return;
					}
				}
				for (int i = 0; i < myChar.groupB.Length; i++)
				{
					if (myChar.groupB[i] == tempUnitNum)
					{
						OnAlarm(88);
						return;
					}
				}
				for (int i = 0; i < myChar.groupC.Length; i++)
				{
					if (myChar.groupC[i] == tempUnitNum)
					{
						OnAlarm(88);
						return;
					}
				}
				switch (UnitData.Grade)
				{
				case 4:
					myChar.Grade4Count[UnitData.GradeNum-1]--;
					myChar.SaveGrade4Count(UnitData.GradeNum-1);
					myChar.coupon += 45f;
					break;
				case 5:
					myChar.Grade5Count[UnitData.GradeNum-1]--;
					myChar.SaveGrade5Count(UnitData.GradeNum-1);
					myChar.coupon += 135f;
					break;
				case 6:
					myChar.Grade6Count[UnitData.GradeNum-1]--;
					myChar.SaveGrade6Count(UnitData.GradeNum-1);
					myChar.coupon += 405f;
					break;
				}
				SetUnitMenu(false, UnitData.Grade);
				myChar.SaveCoupon();
				OnUnitInfoButton(tempUnitNum, true);
				OnAlarm(87);
				break;
			}
			// The popup is closed after any yesType that did not return early, including values
			// that match no case.
			PopupPanel.SetActive(false);
			break;
		case "no_btn":
			PopupPanel.SetActive(false);
			break;
		case "onemoregacha_btn":
			GachaPanel.SetActive(false);
			// oneMoreTreasure decides whether a repeat uses the coupon gacha with the stored
			// gachaNum and tempGachaCost, or the 200-heart treasure draw.
			if (!oneMoreTreasure)
			{
				if (myChar.coupon >= tempGachaCost)
				{
					myChar.coupon -= tempGachaCost;
					myChar.SaveCoupon();
					SetResourceUI(false);
					Gacha(gachaNum);
				}
				else
				{
					OnAlarm(47);
				}
			}
			else
			{
				if (myChar.heart >= 200)
				{
					GetTreasure();
				}
				else
				{
					OnAlarm(27);
				}
			}
			break;
		case "shopunitrefresh_btn":
			// The popup differs with the free-refresh flag; both versions are confirmed through
			// the yes_btn case 1 branch.
			if (myChar.unitShopChange)
			{
				OnPopup(6, 18, 1, 0, 2);
			}
			else
			{
				OnPopup(2, 18, 1, 10, 2);
			}
			break;
		case "ticketad_btn":
			if (myChar.couponAdTime == 0)
			{
				OnPopup(2, 35, 5, 10, 3);
			}
			else
			{
				OnAlarm(25);
			}
			break;
		}
		// The click sound plays after every case that finishes with break, including names that
		// match no case.
		PlayEffectSound(0, 0.7f, false);
	}
}
