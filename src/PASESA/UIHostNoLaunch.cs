using System.Runtime.InteropServices;

namespace PASESA
{
    /// <summary>
    /// Windows のタッチキーボード（TabTip）の COM クラス。管理画面が ITipInvocation にキャストして使う
    /// </summary>
    [ComImport, Guid("4CE576FA-83DC-4F88-951C-9D0782B4E376")]
    class UIHostNoLaunch
    {
    }
}
