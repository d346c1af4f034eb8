/*
 * Filters a string one character at a time through a regex. With the default pattern, only ASCII
 * letters and digits survive, since any other character yields an empty match.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class Regexer : MonoBehaviour {

	const string EXPRESSION = "[0-9a-zA-Z]*";

	// Utils

	string CleanString(string input, string expression = EXPRESSION) {
		var regex = new Regex(expression);
		var value = string.Empty;

		foreach (char letter in input) {
			value += regex.Match(letter.ToString());
		}

		return value;
	}

}
