/*
 * Checks a list of key=value flag conditions that must all pass. A key that starts with C reads a
 * global chart flag and one that starts with S reads a local flag, both through MyChartFunction.
 * ON requires the flag to be set and OFF requires it to be clear.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AdvChart {
	public class Requirement {

		public List<string> requirements = new List<string>();

		public Requirement(){
		}

		public Requirement(string[] requirements){
			this.requirements = new List<string> (requirements);
		}

		public Requirement(List<string> requirements){
			// Keeps the caller's list itself, so later changes to that list change this
			// requirement.
			this.requirements = requirements;
		}

		public bool check(){
			return checkRequirements (this.requirements);
		}
			
		private bool checkRequirements(List<string> requirements){
			// An empty list passes, because the loop finds no failing entry.
			foreach (string requirement in requirements) {
				if (!checkRequirement (requirement)) {
					return false;
				}
			}
			return true;
		}

		//C2=ON
		private bool checkRequirement(string requirement){
			string[] parts = requirement.Split (new string[]{ "=" }, System.StringSplitOptions.None);
			// Spaces are removed first, so "C 2 = ON" reads as C2=ON; any entry without exactly
			// one "=", with an unknown prefix, a non-numeric number, or a value other than ON or
			// OFF passes.
			if (parts.Length == 2) {
				string flagKey = parts [0].Replace (" ","");
				string flagValue = parts [1].Replace (" ","");
				int flagNum = -1;

				//グローバルフラグ
				if (flagKey.StartsWith ("C")) {
					if (int.TryParse (flagKey.Substring (1), out flagNum)) {
						if (flagValue.Equals ("ON")) {
							if (!MyChartFunction.GetFlag_Global (flagNum)) {
								return false;
							}
						} else if (flagValue.Equals ("OFF")) {
							if (MyChartFunction.GetFlag_Global (flagNum)) {
								return false;
							}
						}
					}
				} 
				//ローカルフラグ
				else if (flagKey.StartsWith ("S")) {
					if (int.TryParse (flagKey.Substring (1), out flagNum)) {
						if (flagValue.Equals ("ON")) {
							if (!MyChartFunction.GetFlag_Local (flagNum)) {
								return false;
							}
						} else if (flagValue.Equals ("OFF")) {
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
