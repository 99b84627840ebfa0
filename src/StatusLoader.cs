/*
 * Fills the shared DataTable with enemy, boss and player stats read from CSV text assets, then
 * sets the enemy HP bar from the two boss HP values. StatusLoad chooses story or endless loading
 * for enemies and loads the party afterwards. Story mode looks up one row by chapter and stage.
 * Endless mode maps a round number to a difficulty file and a stage type, then builds enemies from
 * several rows of a random unlocked chapter, raising attack in later rounds. The party comes from
 * the saved slot choices, with the same filtering and defaults that SkillController uses.
 */
using UnityEngine;
using System.Collections;

public class StatusLoader : MonoBehaviour {

	/// <summary>
	/// Chapter matched against column 0; in endless mode it is a random value from 1 to 8.
	/// </summary>
	private int chapternum;
	/// <summary>
	/// Stage matched against column 2; set only in story mode.
	/// </summary>
	private int stagenum;

	/// <summary>
	/// Does all its work synchronously, then yields once. Enemy data is loaded before player data.
	/// </summary>
	public IEnumerator StatusLoad(DataTable table){
		if (!DataTable.Instance.GetEndressMode ()) {
			chapternum = table.GetEpisodeNum ();
			stagenum = table.GetStageNum ();

			LoadEnemyData (table);
		} else {
			// Endless mode loads round 1 here.
			EndressLoadEnemyData(table, 1);
		}
		LoadPlayerData (table);

		yield return 0;
	}
	
	private void LoadEnemyData(DataTable table){
		int quiznum = GlobalGameData.LoadQuizModeNum ();
		string resname = null;

		// Quiz mode 1 reads the easy file, 3 the hard file, and any other value the normal file.
		switch (quiznum) {
		case 1:
			resname = "textdata/StageDataEasy";
			break;
		case 3:
			resname = "textdata/StageDataHard";
			break;
		default:
			resname = "textdata/StageDataNormal";
			break;
		}

		TextAsset tex = Instantiate(Resources.Load (resname)) as TextAsset;
		string csvtext = (tex.text);
		string[] csvlines = csvtext.Split (new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
		// Row 0 is skipped. The first row whose column 0 is the chapter and whose column 2 is the
		// stage is used, and the loop stops there. With no matching row, the table keeps its
		// previous values.
		for (int i = 1; i < csvlines.Length; i++) {
			string[] words = csvlines[i].Split(new char[]{','},System.StringSplitOptions.RemoveEmptyEntries);
			if(int.Parse(words[0]) == chapternum && int.Parse(words[2]) == stagenum){
				// Column layout: 5 is base HP; boss 1 uses 6 and 8–10; boss 2 uses 11 and 13–15;
				// enemy 1 uses 16 and 18–21; enemy 2 uses 22 and 24–27, the last being the max
				// count. A slot number of 0 leaves that slot's other fields unchanged, and empty
				// cells dropped by the split would shift these indexes.
				table.enemybasehp = float.Parse(words[5]);
				
				table.bossstate1.num = int.Parse(words[6]);
				if(table.bossstate1.num != 0){
					table.bossstate1.name = ConvertString2fromInt(table.bossstate1.num);
					table.bossstate1.hp = float.Parse (words[8]);
					table.bossstate1.atk = float.Parse (words[9]);
					table.bossstate1.movespeed = float.Parse (words[10]);
					table.bossstate1.possitionnum = 0;
					Debug.Log ("name:" + table.bossstate1.name + " hp:" + table.bossstate1.hp + " atk:" + table.bossstate1.atk + " speed:" + table.bossstate1.movespeed);
				}
				
				table.bossstate2.num = int.Parse(words[11]);
				if(table.bossstate2.num != 0){
					table.bossstate2.name = ConvertString2fromInt(table.bossstate2.num);
					table.bossstate2.hp = float.Parse (words[13]);
					table.bossstate2.atk = float.Parse (words[14]);
					table.bossstate2.movespeed = float.Parse (words[15]);
					table.bossstate2.possitionnum = 0;
					Debug.Log ("name:" + table.bossstate2.name + " hp:" + table.bossstate2.hp + " atk:" + table.bossstate2.atk + " speed:" + table.bossstate2.movespeed);
				}
				
				table.enemystate1.num = int.Parse(words[16]);
				if(table.enemystate1.num != 0){
					table.enemystate1.name = ConvertString2fromInt(table.enemystate1.num);
					table.enemystate1.hp = float.Parse (words[18]);
					table.enemystate1.atk = float.Parse (words[19]);
					table.enemystate1.movespeed = float.Parse (words[20]);
					table.enemystate1.maxcount = int.Parse (words[21]);
					Debug.Log ("name:" + table.enemystate1.name + " hp:" + table.enemystate1.hp + " atk:" + table.enemystate1.atk + " speed:" + table.enemystate1.movespeed);
				}
				
				table.enemystate2.num = int.Parse(words[22]);
				if(table.enemystate2.num != 0){
					table.enemystate2.name = ConvertString2fromInt(table.enemystate2.num);
					table.enemystate2.hp = float.Parse (words[24]);
					table.enemystate2.atk = float.Parse (words[25]);
					table.enemystate2.movespeed = float.Parse (words[26]);
					table.enemystate2.maxcount = int.Parse (words[27]);
					Debug.Log ("name:" + table.enemystate2.name + " hp:" + table.enemystate2.hp + " atk:" + table.enemystate2.atk + " speed:" + table.enemystate2.movespeed);
				}
				break;
			}
		}

		// Runs even when no row matched, using whatever boss HP the table already held.
		HPBarController hpgylescript = GameObject.Find ("Enemy_HPGage").transform.GetComponent <HPBarController>();
		hpgylescript.SetHP (table.bossstate1.hp, table.bossstate2.hp);
	}

	/// <summary>
	/// Builds one endless round in steps. It clears all four slot numbers, chooses the file and
	/// stage type from round, and picks a random unlocked chapter. Each slot is then taken from the
	/// row of that chapter whose column 2 equals the stage listed for the slot.
	/// </summary>
	public void EndressLoadEnemyData(DataTable table, int round){

		table.enemystate1.num = 0;
		table.enemystate2.num = 0;
		table.bossstate1.num  = 0; 
		table.bossstate2.num  = 0; 

		string resname;
		int chapterlevel = 0;
		int stage = 0;
		// Rounds 1–6 use easy stages 1–6, rounds 7–12 use normal stages 1–6, and round 13 onward
		// uses hard.
		if (round <= 6) {
			//easy
			resname = "textdata/StageDataEasy";
			stage = round;
		} else if(round <= 12){
			//normal
			resname = "textdata/StageDataNormal";
			stage = round - 6;
		} else {
			//hard
			resname = "textdata/StageDataHard";
			// Reduces the hard stage to 1–6 by trying round minus 0, 6, 12 and so on. Round 19
			// goes 7, 19, 13, 7, 1, giving stage 1; round 20 ends at 2; round 18 gives 6 at once.
			int div = 0;
			stage = round - 12;
			while (true) {
				if(stage <= 6){
					break;
				}
				stage = round - div * 6;
				div++;
			}
		}

		// From round 19 on, each round adds 10 to every loaded attack; round 21 gives a
		// chapterlevel of 3, so +30.
		if(round >= 19){
			chapterlevel = round - 18;
		}

		// Random.Range with ints excludes the maximum, so this gives 0–7. It is rerolled until
		// GetStageCharge is true, then shifted to 1–8. At least one chapter must pass, or the loop
		// does not end.
		chapternum = UnityEngine.Random.Range (0, 8);
		while (true) {
			if(table.GetStageCharge (chapternum)){
				break;
			}else{
				chapternum = UnityEngine.Random.Range (0, 8);
			}
		}
		chapternum++;

		// For each stage type, the entries give the column 2 stage whose row supplies enemy 1,
		// enemy 2, boss 1 and boss 2, and 0 leaves that slot empty. Stage 6 takes enemy 1 from
		// stage 4, enemy 2 from stage 5, boss 1 from stage 3 and boss 2 from stage 6.
		int[] useenemynum = new int[4];
		Debug.Log (stage);
		switch (stage) {
		case 1:
			useenemynum[0] = 1;
			useenemynum[1] = 1;
			useenemynum[2] = 0;
			useenemynum[3] = 0;
			break;
		case 2:
			useenemynum[0] = 2;
			useenemynum[1] = 2;
			useenemynum[2] = 0;
			useenemynum[3] = 0;
			break;
		case 3:
			useenemynum[0] = 4;
			useenemynum[1] = 5;
			useenemynum[2] = 0;
			useenemynum[3] = 0;
			break;
		case 4:
			useenemynum[0] = 4;
			useenemynum[1] = 4;
			useenemynum[2] = 3;
			useenemynum[3] = 0;
			break;
		case 5:
			useenemynum[0] = 5;
			useenemynum[1] = 5;
			useenemynum[2] = 6;
			useenemynum[3] = 0;
			break;
		case 6:
			useenemynum[0] = 4;
			useenemynum[1] = 5;
			useenemynum[2] = 3;
			useenemynum[3] = 6;
			break;
		}

		int number01 = useenemynum [0];
		int number02 = useenemynum [1];
		int number03 = useenemynum [2];
		int number04 = useenemynum [3];

		Debug.Log (resname);
		TextAsset tex = Instantiate(Resources.Load (resname)) as TextAsset;
		string csvtext = (tex.text);
		string[] csvlines = csvtext.Split (new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
		for (int i = 1; i < csvlines.Length; i++) {
			string[] words = csvlines[i].Split(new char[]{','},System.StringSplitOptions.RemoveEmptyEntries);
			if(int.Parse(words[0]) == chapternum){

				// Base HP is refreshed from the chapter's stage 1 row only for stage types 1–3;
				// for types 4–6 the previous value stays.
				if(int.Parse(words[2]) == 1 && stage <= 3){
					table.enemybasehp = float.Parse(words[5]);
				}
				
				// Both enemy slots read the enemy 1 columns, 16 and 18–21, of their own row. Both
				// boss slots read the boss 1 columns, 6 and 8–10.
				if(int.Parse(words[2]) == number01){
					table.enemystate1.num = int.Parse(words[16]);
					if(table.enemystate1.num != 0){
						table.enemystate1.name = ConvertString2fromInt(table.enemystate1.num);
						table.enemystate1.hp = float.Parse (words[18]);
						table.enemystate1.atk = float.Parse (words[19]) + chapterlevel * 10;
						table.enemystate1.movespeed = float.Parse (words[20]);
						table.enemystate1.maxcount = int.Parse (words[21]);
						Debug.Log ("ENEMY01 name:" + table.enemystate1.name + " hp:" + table.enemystate1.hp + " atk:" + table.enemystate1.atk + " speed:" + table.enemystate1.movespeed);
					}
				}

				// Enemy 2 is filled only for stage types 3 and 6, boss 1 only for 4–6 and boss 2
				// only for 6, even where the table lists a nonzero stage.
				if(stage == 3 || stage == 6){
					if(int.Parse(words[2]) == number02){
						table.enemystate2.num = int.Parse(words[16]);
						if(table.enemystate2.num != 0){
							table.enemystate2.name = ConvertString2fromInt(table.enemystate2.num);
							table.enemystate2.hp = float.Parse (words[18]);
							table.enemystate2.atk = float.Parse (words[19]) + chapterlevel * 10;
							table.enemystate2.movespeed = float.Parse (words[20]);
							table.enemystate2.maxcount = int.Parse (words[21]);					
							Debug.Log ("ENEMY02 name:" + table.enemystate2.name + " hp:" + table.enemystate2.hp + " atk:" + table.enemystate2.atk + " speed:" + table.enemystate2.movespeed);
						}
					}
				}

				if(stage == 4 || stage == 5 || stage == 6){
					if(int.Parse(words[2]) == number03){
						table.bossstate1.num = int.Parse(words[6]);
						if(table.bossstate1.num != 0){
							table.bossstate1.name = ConvertString2fromInt(table.bossstate1.num);
							table.bossstate1.hp = float.Parse (words[8]);
							table.bossstate1.atk = float.Parse (words[9]) + chapterlevel * 10;
							table.bossstate1.movespeed = float.Parse (words[10]);
							table.bossstate1.possitionnum = 0;
							Debug.Log ("BOSS01 name:" + table.bossstate1.name + " hp:" + table.bossstate1.hp + " atk:" + table.bossstate1.atk + " speed:" + table.bossstate1.movespeed);
						}
					}
				}

				if(stage == 6){
					if(int.Parse(words[2]) == number04){
						table.bossstate2.num = int.Parse(words[6]);
						if(table.bossstate2.num != 0){
							table.bossstate2.name = ConvertString2fromInt(table.bossstate2.num);
							table.bossstate2.hp = float.Parse (words[8]);
							table.bossstate2.atk = float.Parse (words[9]) + chapterlevel * 10;
							table.bossstate2.movespeed = float.Parse (words[10]);
							table.bossstate2.possitionnum = 0;
							Debug.Log ("BOSS02 name:" + table.bossstate2.name + " hp:" + table.bossstate2.hp + " atk:" + table.bossstate2.atk + " speed:" + table.bossstate2.movespeed);
						}
					}
				}

			}
		}

		// Slots whose listed stage is 0 have every field cleared, so values from an earlier round
		// do not remain.
		if (number02 == 0) {
			table.enemystate2.num = 0;
			table.enemystate2.name = null;
			table.enemystate2.hp = 0f;
			table.enemystate2.atk = 0f;
			table.enemystate2.movespeed = 0f;
			table.enemystate2.maxcount = 0;
		}

		if (number03 == 0) {
			table.bossstate1.num = 0;
			table.bossstate1.name = null;
			table.bossstate1.hp = 0f;
			table.bossstate1.atk = 0f;
			table.bossstate1.movespeed = 0f;
			table.bossstate1.maxcount = 0;
		}

		if (number04 == 0) {
			table.bossstate2.num = 0;
			table.bossstate2.name = null;
			table.bossstate2.hp = 0f;
			table.bossstate2.atk = 0f;
			table.bossstate2.movespeed = 0f;
			table.bossstate2.maxcount = 0;
		}
		
		// Boss HP is 0 for any cleared boss slot.
		HPBarController hpgylescript = GameObject.Find ("Enemy_HPGage").transform.GetComponent <HPBarController>();
		hpgylescript.SetHP (table.bossstate1.hp, table.bossstate2.hp);
	}
	
	/// <summary>
	/// Fills five player slots from the saved choices and the character CSV, capping HP and attack
	/// at 9999, and sums HP into playerbasehp.
	/// </summary>
	private void LoadPlayerData(DataTable table){
		
		float hplimited = 9999f;
		float atklimited = 9999f;
		
		int[] playercharanum = new int[5];
		int selectcharanum = 0;
		
		for (int i = 0; i < playercharanum.Length; i++) {
			string state = "SELECTCHARA" + i;
			playercharanum[i] = GlobalGameData.LoadCharaName( state );

			// Same rule as SkillController.SetSkillButton: character 20 needs LoadChargeGame to
			// return true, and an all-empty party defaults to characters 1–5.
			if(playercharanum[i] == 20){
				if(!GlobalGameData.LoadChargeGame("com.elrira.spmoja008.punkhazard")){
					playercharanum[i] = 0;
				}
			}

			if(playercharanum[i] != 0){
				selectcharanum++;
			}
		}
		
		if (selectcharanum == 0) {
			playercharanum[0] = 1;
			playercharanum[1] = 2;
			playercharanum[2] = 3;
			playercharanum[3] = 4;
			playercharanum[4] = 5;
		}
		
		string resname = "textdata/CharacterStates";
		TextAsset tex = Instantiate(Resources.Load (resname)) as TextAsset;
		string csvtext = (tex.text);
		string[] csvlines = csvtext.Split (new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
		// Reset before summing, so repeated loads do not accumulate.
		DataTable.Instance.playerbasehp = 0f;
		for (int i = 0; i < 5; i++) {
			table.playerstatelist [i].num = playercharanum[i];
			// Empty slots still get num 0 and name 00 but keep their earlier HP and attack.
			table.playerstatelist [i].name = ConvertString2fromInt (table.playerstatelist [i].num);
			if(playercharanum[i]!= 0){
				// Row lookup works as in SkillController: the direct index is tried first, then a
				// scan from row 1. If no row matches, the last row scanned is used without a log.
				// Column 2 is HP and column 3 is attack.
				string[] words = csvlines[(playercharanum[i])].Split(new char[]{','},System.StringSplitOptions.RemoveEmptyEntries);
				if( int.Parse(words[0]) != playercharanum[i] ){
					for (int k = 1; k < csvlines.Length; k++) {
						words = csvlines[k].Split(new char[]{','},System.StringSplitOptions.RemoveEmptyEntries);
						if(int.Parse(words[0]) == playercharanum[i]){
							break;
						}
					}//search is endding
				}//column difference
				
				table.playerstatelist[i].hp = float.Parse(words[2]);
				if(table.playerstatelist[i].hp > hplimited){
					table.playerstatelist[i].hp = hplimited;
				}
				table.playerstatelist[i].atk = float.Parse(words[3]);
				if(table.playerstatelist[i].atk > atklimited){
					table.playerstatelist[i].atk = atklimited;
				}
				
				// Example: members with 800, 1200 and 12000 HP add 800 + 1200 + 9999 = 11999.
				DataTable.Instance.playerbasehp += table.playerstatelist[i].hp;
				
			}//num == 0 is none setting
		}
	}
	
	/// <summary>
	/// Pads single digits with a leading zero: 7 gives 07, and 12 gives 12.
	/// </summary>
	public string ConvertString2fromInt(int num){
		if (num < 10) {
			return  "0" + num;
		}
		return string.Empty + num;
	}

}
