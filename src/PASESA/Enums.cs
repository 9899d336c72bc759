/*
 * Declares shared enumerations: drawable items, graph kinds, minimum and maximum width and height
 * pairs for the details, graph and header areas, message-box icons and button sets, periods in
 * weeks, and press types.
 */
#pragma warning disable 1591

namespace PASESA {
    /// <summary>
    /// Members take implicit values from 0 in declaration order, so reordering them changes any
    /// stored integer.
    /// </summary>
    public enum DRAW_ITEM
    {
        UserInfo,

        NowTime,

        StartTime,

        Pc,

        Details
    }
    
    
    public enum GRAPH_TYPE
    {
        Main,
        Measure,

        Speed,

        Wave,

        TrendLeft,

        TrendRight
    }
    
    
    /// <summary>
    /// Each pair brackets its minimum counterpart; details, for example, ranges from 200 to 300
    /// wide and 350 to 450 high.
    /// </summary>
    public enum MAXIMUM_DETAILS
    {
        Width = 300,
        Height = 450
    }
    
    
    public enum MAXIMUM_GRAPH
    {
        Width = 800,
        Height = 500
    }
    
    
    public enum MAXIMUM_HEADER
    {
        Width = 780,
        Height = 100
    }
    
    
    public enum MINIMUM_DETAILS
    {
        Width = 200,
        Height = 350
    }
    
    
    public enum MINIMUM_GRAPH
    {
        Width = 600,
        Height = 350
    }
    
    
    public enum MINIMUM_HEADER
    {
        Width = 700,
        Height = 60
    }
    
    
    public enum MessageBoxImage
    {
        Warning,

        Question,

        Information,

        Error,

        None
    }
    
    
    public enum MessageBoxType
    {
        ConfirmationWithYesNo,

        ConfirmationWithYesNoCancel,

        Information,

        Error,

        Warning
    }
    
    
    /// <summary>
    /// The underlying integer is a week count, so (int)PERIOD.Weeks12 gives 12.
    /// </summary>
    public enum PERIOD
    {
        Weeks1 = 1,
        Weeks4 = 4,
        Weeks12 = 12,
        Weeks24 = 24,
        Weeks48 = 52,
        Weeks156 = 156,
    }
    
    
    public enum PRESS_TYPE
    {
        /// <summary>
        /// Setting None to -1 keeps it apart from Fasy, which holds 0, the default of an
        /// uninitialized PRESS_TYPE.
        /// </summary>
        None = -1,
        Fasy = 0,
        P140 = 140,
        P180 = 180,
        P230 = 230,
        P280 = 280
    }
}

#pragma warning restore 1591
