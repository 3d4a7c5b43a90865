/*
 * Turns script-line text into display and value strings. ParseQuotationText pulls quoted field
 * values out of a line. FormatText replaces each {name} with a variable's value, taken from
 * CharagekiManager after ScriptVM resolves the name, and then maps <br> and <quote> tags; the
 * HpFormatVarTo methods parse that result into numbers or booleans. External_FormatText runs the
 * same pipeline against a caller's dictionary, prefixing names with the header on top of a stack,
 * joined by "::". The remaining helpers trim whitespace, trailing semicolons and quotes, and every
 * member is static with no stored state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Ixvevo
{
	public class TextFormater
	{
		/// <summary>
		/// CombineLabelHeader puts this between a header and a name, so header "a" and name "b"
		/// give the key "a::b".
		/// </summary>
		public const string c_NAMESPACE_DELIMITER = "::";
		
		/// <summary>
		/// Returns the text between the first checkField=" and the next double quote. The split
		/// drops empty pieces and the value is read from the second piece, so the field must be
		/// preceded by other text. A missing closing quote leaves endIndex at -1 and returns false.
		/// </summary>
		private static bool ParseQuotationText(string scriptLine, string checkField, out string result)
		{
			result = string.Empty;
			string search = checkField + "=\"";
			int startIndex = -1;
			int endIndex = -1;
			bool ok = false;
			
			string[] s = scriptLine.Split(new string[]{search}, System.StringSplitOptions.RemoveEmptyEntries);
			if (s.Length > 1)
				startIndex = 0;
			
			if (startIndex >= 0) {	
				for(int i=0;i<s[1].Length;i++) {
					if (s[1][i] == '"') {
						endIndex = i-1;
						break;
					}
				}	
			}
			
			// The value must have at least one character: for name="Al" endIndex is 1 and the
			// result is "Al", name="A" gives endIndex 0 and "A", and an empty value returns
			// false.
			if (startIndex <= endIndex && startIndex >= 0 && endIndex >= 0) {
				result = string.Empty;
				for(int i=startIndex;i<=endIndex;i++) {
					result += s[1][i];
				}
				ok = true;
			}
			return ok;
		}
		
		/// <summary>
		/// Collects each distinct {name} in the order it appears, then replaces every occurrence of
		/// it. A later '{' restarts the capture, so "{a{b}" yields only b, and "{}" is skipped.
		/// </summary>
		private static string ParseVariableFromText(string originalText)
		{
			string result = originalText;
			if (originalText == string.Empty) 
				return result;
			
			
			List<string> varNameList = new List<string>();
			
			int indexCollectionStart = -1;
			int indexCollectionEnd = -1;
			for(int i=0;i<originalText.Length;i++) {
				if (originalText[i] == '{') {
					indexCollectionStart = i;
				}
				if (originalText[i] == '}') {
					indexCollectionEnd = i;
				}
				if (indexCollectionStart < indexCollectionEnd && indexCollectionStart >= 0 && indexCollectionEnd >= 0) {
					string parseStr = string.Empty;
					for(int j=indexCollectionStart+1;j<indexCollectionEnd;j++) {
						parseStr += originalText[j];
					}
					if (parseStr != string.Empty && !varNameList.Contains(parseStr))
						varNameList.Add(parseStr);
					indexCollectionStart = -1;
					indexCollectionEnd = -1;
				}
			}
			
			for(int i=0;i<varNameList.Count;i++) {
                // The name is resolved through ScriptVM before the lookup, but the token that gets
                // replaced is still the original "{name}". For "HP {hp}/{max}" with hp set to 5
                // and no max, the result is "HP 5/{N/A}".
                string parsedLabel = ScriptVM.GetInstance().InternalGetCombinedSymbolOrLabel(varNameList[i]);
				string replaceString = "{" + varNameList[i] + "}";
				
				//Variable Replace...
                if (CharagekiManager.VariableExist(parsedLabel))
				{
					VarClass vv = CharagekiManager.VariableGet(parsedLabel, true);
					result = result.Replace(replaceString, vv.varValue.ToString());
				}
				//Replace it with NA
				else
				{
					result = result.Replace(replaceString, "{N/A}");
				}
			}
			
			varNameList.Clear();
			return result;
		}
		
		
		/// <summary>
		/// Runs after substitution in both FormatText pipelines, so tags inside substituted values
		/// are converted too.
		/// </summary>
		private static string FixTextTags(string originalText)
		{
			string result = originalText;
			
			result = result.Replace("<br>", "\n");
			result = result.Replace("<quote>", "\"");
			return result;
		}
		
		
		/// <summary>
		/// Strips trailing spaces and tabs, then leading ones. "\t a b  " becomes "a b", and an
		/// all-whitespace line is emptied by the first step.
		/// </summary>
		public static string RemoveSpaceOnHeadTail(string wholeLine)
		{
			int removeSpaceStartIndex = -1;
			for(int i=wholeLine.Length-1;i>=0;i--) {
				if (wholeLine[i] == ' ' || wholeLine[i] == '\t') {
					removeSpaceStartIndex = i;
				}
				else
					break;
			}
			if (removeSpaceStartIndex >= 0) {
				wholeLine = wholeLine.Remove(removeSpaceStartIndex);
			}
			
			int remove2SpaceStartIndex = -1;
			for(int i=0;i<wholeLine.Length;i++) {
				if (wholeLine[i] == ' ' || wholeLine[i] == '\t') {
					remove2SpaceStartIndex = i+1;
				}
				else
					break;
			}
			if (remove2SpaceStartIndex >= 0) {
				wholeLine = wholeLine.Remove(0,remove2SpaceStartIndex);
			}
			
			return wholeLine;
		}
		
		/// <summary>
		/// Cuts off a run of semicolons and spaces at the end of the line, starting from its
		/// leftmost semicolon, so "x = 1 ; ; " becomes "x = 1 ". A tab stops the scan, and a line
		/// with no trailing semicolon is returned unchanged.
		/// </summary>
		public static string FormatLine(string wholeLine)
		{
			int removeSpaceStartIndex = -1;
			for(int i=wholeLine.Length-1;i>=0;i--) {
				if (wholeLine[i] == ';') {
					removeSpaceStartIndex = i;
				}
				else if (wholeLine[i] != ' ') {
					break;
				}
			}
			if (removeSpaceStartIndex >= 0) {
				wholeLine = wholeLine.Remove(removeSpaceStartIndex);
			}
			
			return wholeLine;
		}
		
		public static string FormatText(string textWithoutQuotation)
		{
			string result = textWithoutQuotation;
			result = ParseVariableFromText(result);
			result = FixTextTags(result);
			
			return result;
		}
		
		/// <summary>
		/// Falls back to textValueOnly when the field is absent or its quoted value is empty.
		/// </summary>
		public static string ExtractFromQuotation(string wholeLine, string textValueOnly, string checkField) 
		{
			string newTextValueOnly = string.Empty;
			bool isFound = ParseQuotationText(wholeLine, checkField, out newTextValueOnly);
			
			if (!isFound) {
				newTextValueOnly = textValueOnly;
			}
				
			return newTextValueOnly;
		}
		
		
		/// <summary>
		/// Removes every double quote anywhere in the string, not only those at the ends.
		/// </summary>
		public static string FormatPath(string pathValueOnly) 
		{
			string newTextValueOnly = string.Empty;
			newTextValueOnly = pathValueOnly.Replace("\"", string.Empty);
			return newTextValueOnly;
		}
		
		
		public static string HpFormatVarToString(string pTextNoQuotes)
		{
			string formattedText = FormatText(pTextNoQuotes);
			return formattedText;
		}
		
		public static float HpFormatVarToFloat(string pTextNoQuotes)
		{
			string formattedText = FormatText(pTextNoQuotes);
			// Throws FormatException when the text does not parse, including an unresolved
			// "{N/A}". float.Parse uses the invariant culture.
			return float.Parse(formattedText, CultureInfo.InvariantCulture);
		}
		
		public static int HpFormatVarToInt(string pTextNoQuotes)
		{
			string formattedText = FormatText(pTextNoQuotes);
			// int.Parse uses the current culture and throws FormatException on "{N/A}" or any text
			// that is not an integer.
			return int.Parse(formattedText);
		}
		
		public static bool HpFormatVarToBool(string pTextNoQuotes)
		{
			string formattedText = FormatText(pTextNoQuotes);
			// Accepts "True" or "False" in any letter case, with surrounding whitespace; other
			// text throws FormatException.
			return bool.Parse(formattedText);
		}
		
		public static string CombineLabelHeader(string currentLabelHeader, string newLabelHeader)
		{
			// An empty current header means top level, so the name is returned without a
			// delimiter.
			if (currentLabelHeader == string.Empty)
				return newLabelHeader;
			
			return currentLabelHeader + c_NAMESPACE_DELIMITER + newLabelHeader;
		}
		
		/// <summary>
		/// Uses the same brace scan as ParseVariableFromText, but looks names up in customDict
		/// instead of the global variables.
		/// </summary>
		private static string External_ParseVariableFromText(string originalText, Dictionary<string, object> customDict, Stack<string> useHeaders)
		{
			string result = originalText;
			if (originalText == string.Empty) 
				return result;
			
			
			List<string> varNameList = new List<string>();
			
			int indexCollectionStart = -1;
			int indexCollectionEnd = -1;
			for(int i=0;i<originalText.Length;i++) {
				if (originalText[i] == '{') {
					indexCollectionStart = i;
				}
				if (originalText[i] == '}') {
					indexCollectionEnd = i;
				}
				if (indexCollectionStart < indexCollectionEnd && indexCollectionStart >= 0 && indexCollectionEnd >= 0) {
					string parseStr = string.Empty;
					for(int j=indexCollectionStart+1;j<indexCollectionEnd;j++) {
						parseStr += originalText[j];
					}
					if (parseStr != string.Empty && !varNameList.Contains(parseStr))
						varNameList.Add(parseStr);
					indexCollectionStart = -1;
					indexCollectionEnd = -1;
				}
			}
			
			for(int i=0;i<varNameList.Count;i++) {
				string parsedLabel = varNameList[i];
				// Pop followed by Push leaves the stack unchanged and reads only its top header.
				// With "scene" on top, {hp} is looked up as "scene::hp"; with an empty stack the
				// bare name is the key.
				if (useHeaders.Count > 0)
				{
					string usedHeader = useHeaders.Pop();
					parsedLabel = CombineLabelHeader(usedHeader, varNameList[i]);
					useHeaders.Push(usedHeader);
				}
				
				string replaceString = "{" + varNameList[i] + "}";
				
				//Variable Replace...
				if (customDict.ContainsKey(parsedLabel))
				{
					// Inserts the value's ToString output; the token replaced is still the
					// unprefixed "{hp}".
					result = result.Replace(replaceString, customDict[parsedLabel].ToString());
				}
				//Replace it with NA
				else
				{
					result = result.Replace(replaceString, "{N/A}");
				}
			}
			
			varNameList.Clear();
			return result;
		}
		
		/// <summary>
		/// Mirrors FormatText, substituting from customDict under the current header before
		/// converting tags.
		/// </summary>
		public static string External_FormatText(string textWithoutQuotation, Dictionary<string, object> customDict, Stack<string> useHeaders)
		{
			string result = textWithoutQuotation;
			result = External_ParseVariableFromText(result, customDict, useHeaders);
			result = FixTextTags(result);
			
			return result;
		}
	}
}
