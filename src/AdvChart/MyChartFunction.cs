using UnityEngine;
using System.Collections.Generic;

namespace AdvChart {
	public class MyChartFunction{

		/// <summary>
		/// 条件の判定に使用。ORで判定する。
		/// </summary>
		/// <returns><c>true</c>, if any requirement is satisfied, <c>false</c> otherwise.</returns>
		public static bool checkRequirementsList_OR(List< Requirement> List_requirements){
			foreach (Requirement requirement in List_requirements) {
				if (requirement.check ()) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// グローバルチャートフラグの読みだし
		/// </summary>
		/// <returns>The flag global.</returns>
		/// <param name="FlagNum">フラグの番号1～。</param>
		public static bool GetFlag_Global(int FlagNum){
			return SaveData.GetFlag (FlagType.Global, FlagNum);
		}

		/// <summary>
		/// ローカルチャートフラグの読みだし
		/// </summary>
		/// <returns>The flag local.</returns>
		/// <param name="FlagNum">フラグの番号1～。</param>
		public static bool GetFlag_Local(int FlagNum){
			return SaveData.GetFlag (FlagType.Local, FlagNum);
		}
	}
}
