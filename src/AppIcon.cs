/// <summary>
/// Icon glyphs, passed to the views' SetIcon methods. The icon font is not part of the sources, so
/// each icon is a short text placeholder in brackets.
/// </summary>
public static class AppIcon
{
    /// <summary>
    /// Each value is a const, so the compiler copies it into the code that uses it; other
    /// assemblies see a changed value only after they are rebuilt.
    /// </summary>
    public const string ACTIONS = "[actions]";
    public const string ADD = "[add]";
    public const string API = "[api]";
    public const string APP_INFO = "[app-info]";
    public const string APP_VERSION = "[app-version]";
    public const string BDSM_DB = "[bdsm-db]";
    public const string CATEGORIES = "[categories]";
    public const string CATEGORY = "[category]";
    /// <summary>
    /// CHECKBOX_CHECKED and CHECKBOX_UNCHECKED are both three characters wide, "[x]" and "[ ]", so
    /// swapping one for the other keeps the text the same length.
    /// </summary>
    public const string CHECKBOX_CHECKED = "[x]";
    public const string CHECKBOX_UNCHECKED = "[ ]";
    public const string CLEAR_DATABASE = "[clear-database]";
    public const string CLOSE = "[close]";
    public const string CONTENT = "[content]";
    public const string COPY = "[copy]";
    public const string DATABASE = "[database]";
    public const string DEBUG = "[debug]";
    public const string DELETE = "[delete]";
    public const string DISMISS = "[dismiss]";
    /// <summary>
    /// DROP_CLOSED and DROP_OPENED are likewise both three characters wide, "[&gt;]" and "[v]", so
    /// switching between them does not change the width of the text.
    /// </summary>
    public const string DROP_CLOSED = "[>]";
    public const string DROP_OPENED = "[v]";
    public const string EDIT = "[edit]";
    public const string FAQ = "[faq]";
    public const string FILTER = "[filter]";
    public const string FORGOT_PIN = "[forgot-pin]";
    public const string GET_PREMIUM = "[get-premium]";
    public const string HARD_LIMITS = "[hard-limits]";
    public const string HELP = "[help]";
    public const string HISTORY = "[history]";
    /// <summary>
    /// Engine.LoadSpriteFromURL shows IMAGES beside the URL prompt in the modal it opens.
    /// </summary>
    public const string IMAGES = "[images]";
    public const string IMAGE_RESOLUTION = "[image-resolution]";
    public const string KARMA = "[karma]";
    public const string LANGUAGES = "[languages]";
    public const string LIMIT_REACHED = "[limit-reached]";
    public const string LOCATIONS = "[locations]";
    public const string MOTD = "[motd]";
    public const string NEW_FAILURE = "[new-failure]";
    public const string NOTE = "[note]";
    public const string POSITIONS = "[positions]";
    public const string PRIVACY = "[privacy]";
    public const string PROFILES = "[profiles]";
    /// <summary>
    /// PROTECTED and UNPROTECTED are plain strings, and nothing here ties either one to a state, so
    /// the caller picks which one to pass to SetIcon.
    /// </summary>
    public const string PROTECTED = "[protected]";
    public const string PURCHASE_STATUS = "[purchase-status]";
    public const string QUIT = "[quit]";
    public const string RATE = "[rate]";
    public const string REGULATIONS = "[regulations]";
    public const string REMOVE = "[remove]";
    public const string RESET = "[reset]";
    public const string RULES = "[rules]";
    public const string SCREEN_ORIENTATION = "[screen-orientation]";
    public const string SEARCH = "[search]";
    public const string SESSION = "[session]";
    public const string SESSION_RULES = "[session-rules]";
    public const string SETTINGS = "[settings]";
    public const string SHARE = "[share]";
    public const string SOFT_LIMITS = "[soft-limits]";
    public const string THUMBS_UP = "[thumbs-up]";
    public const string TITLE = "[title]";
    public const string TOOLS = "[tools]";
    public const string UI_SCALE = "[ui-scale]";
    public const string UNPROTECTED = "[unprotected]";
    /// <summary>
    /// Nothing checks that the values are unique, so a new constant that repeats an existing text
    /// shows the same glyph.
    /// </summary>
    public const string WARNING = "[warning]";
}
