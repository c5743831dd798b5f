using UnityEngine;
using System.Collections.Generic;

namespace AdvChart {
	/// <summary>
	/// Holds AND-joined conditions such as "C2=ON"; all must hold for check to succeed.
	/// </summary>
	public class Requirement {

		public List<string> requirements = new List<string>();

		public Requirement(){
		}

		public Requirement(string[] requirements){
			this.requirements = new List<string> (requirements);
		}

		/// <summary>
		/// The given list is kept by reference, so later changes to it alter this requirement.
		/// </summary>
		public Requirement(List<string> requirements){
			this.requirements = requirements;
		}

		public bool check(){
			return checkRequirements (this.requirements);
		}
			
		private bool checkRequirements(List<string> requirements){
			foreach (string requirement in requirements) {
				if (!checkRequirement (requirement)) {
					return false;
				}
			}
			return true;
		}

		//C2=ON
		private bool checkRequirement(string requirement){
			string[] requiStr = requirement.Split (new string[]{ "=" }, System.StringSplitOptions.None);
			if (requiStr.Length == 2) {
				string tmpStr1 = requiStr [0].Replace (" ","");
				string tmpStr2 = requiStr [1].Replace (" ","");
				int flagNum = -1;

				//グローバルフラグ
				if (tmpStr1.StartsWith ("C")) {
					if (int.TryParse (tmpStr1.Substring (1), out flagNum)) {
						if (tmpStr2.Equals ("ON")) {
							if (!MyChartFunction.GetFlag_Global (flagNum)) {
								return false;
							}
						} else if (tmpStr2.Equals ("OFF")) {
							if (MyChartFunction.GetFlag_Global (flagNum)) {
								return false;
							}
						}
					}
				} 
				//ローカルフラグ
				else if (tmpStr1.StartsWith ("S")) {
					if (int.TryParse (tmpStr1.Substring (1), out flagNum)) {
						if (tmpStr2.Equals ("ON")) {
							if (!MyChartFunction.GetFlag_Local (flagNum)) {
								return false;
							}
						} else if (tmpStr2.Equals ("OFF")) {
							if (MyChartFunction.GetFlag_Local (flagNum)) {
								return false;
							}
						}
					}
				}
			} 
			return true;
		}
	}
}
