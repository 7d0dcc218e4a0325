/*
 * Extends the NGUI label with a method that writes the current progress bar's step as an integer.
 */
using Samurai.App;

//=================================================
// 内容　：NGUIラベル拡張クラス
//=================================================
namespace Samurai.UI {
    [UnityEngine.AddComponentMenu("Samurai/UI/Label(NGUI advanced)")]
    public class cMbUILabel : UILabel {
        // プログレスバーの現在値をTextに反映
        public void SetCurrentValueInt() {
            if (UIProgressBar.current != null) {
                // ぜったい四捨五入しないといかんよね…
                int currentStep = UnityEngine.Mathf.RoundToInt(UIProgressBar.current.numberOfSteps * UIProgressBar.current.value);
                text = string.Empty + currentStep;
            }
        }


    }
}
