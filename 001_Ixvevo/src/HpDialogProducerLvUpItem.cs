/*
 * Fills one row of before, after and difference text, coloring the after value and the difference
 * by sign.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogProducerLvUpItem : MonoBehaviour {
  private const string c_PLUS_DIFF_FORMAT_STR = "(+{0})";
  private const string c_MINUS_DIFF_FORMAT_STR = "({0})";
  public Text beforeStatusText;
  public Text afterStatusText;
  public Text diffStatusText;

  private void Start() {
  }

  /// <summary>
  /// With 10 and 13 the difference reads "(+3)" in blue, with 10 and 8 it reads "(-2)" in red,
  /// since the minus comes from the number itself, and with equal values it is empty and only the
  /// after text turns grey.
  /// </summary>
  public void SetStatus(int sBeforeParam, int sAfterParam) {
    beforeStatusText.text = sBeforeParam.ToString();
    afterStatusText.text = sAfterParam.ToString();

    Color color = new Color();

    int sDiff = sAfterParam - sBeforeParam;
    if(sDiff > 0) {
      color = HpDef.CreateColorFromHtmlString("#0066ff");
      afterStatusText.color = color;
      diffStatusText.color = color;
      diffStatusText.text = string.Format(c_PLUS_DIFF_FORMAT_STR, sDiff);
    }
    else if(sDiff < 0) {
      color = HpDef.CreateColorFromHtmlString("#eb3d58");
      afterStatusText.color = color;
      diffStatusText.color = color;
      diffStatusText.text = string.Format(c_MINUS_DIFF_FORMAT_STR, sDiff);
    }
    else {
      color = HpDef.CreateColorFromHtmlString("#333333");
      afterStatusText.color = color;
      // In the zero case diffStatusText keeps its earlier color; only its text is cleared.
      diffStatusText.text = string.Empty;
    }
  }
}
