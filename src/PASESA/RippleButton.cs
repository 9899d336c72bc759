using System.Windows.Controls;

namespace PASESA
{
    /// <summary>
    /// タッチ画面用のボタン
    /// </summary>
    public class RippleButton : Button
    {
    }
}
