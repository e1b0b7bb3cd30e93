/*
 * Holds the English interface text as WORD fields, WORD-building members and plain string tables,
 * spread over three partial declarations of Language. Fixed texts are fields created once per
 * instance. Texts that embed another term are virtual methods or expression-bodied properties, and
 * they build a new WORD on every call, often from this instance's own fields. Enum values become
 * display strings by indexing parallel string arrays with the enum's integer value. Parse fills
 * $-placeholders from the current profile in TempData and from the calling Action or Rule, then
 * can shorten the result for display.
 */
using AppSQL;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Language-Class that holds all Text
/// </summary>
public partial class Language : AppUtils
{
    /// <summary>
    /// A single static table shared by every instance, keyed by Unity's SystemLanguage; only two
    /// entries exist. Looking up any other system language with the indexer throws
    /// KeyNotFoundException, so callers working from the device language need TryGetValue or
    /// ContainsKey.
    /// </summary>
    public readonly static Dictionary<SystemLanguage, string> providedLangs = new Dictionary<SystemLanguage, string>()
    {
        {SystemLanguage.English,"EN" },
        {SystemLanguage.German,"DE" },
    };

    /// <summary>
    /// The bare title with no suffix; APP_TITLE builds on it and adds the free-version marker when
    /// needed.
    /// </summary>
    public WORD RAW_APP_TITLE = new WORD("PrineTo");
    /// <summary>
    /// A plain string, not a WORD, so it bypasses the WORD conversions used by every other label
    /// here.
    /// </summary>
    public string langName = "English";

    #region ERRORS
    public WORD ERROR_NOTIFICATION = new WORD("An error has occured");
    public WORD ERROR_REPORT_NOTIFICATION = new WORD("Thank you for your report!");
    public WORD ERROR_REPORT = new WORD("Would you like to report information on how the error can be reproduced to the developer team? This will send none of your personalized content and will be completely anonymous.");
    public WORD REPORT_MESSAGE = new WORD("Message");
    public WORD NO_THANKS = new WORD("Return");
    public WORD SEND_REPORT = new WORD("Send");
    #endregion

    #region SETTINGS
    public WORD DEVELOPER_SETTINGS = new WORD("Developer settings");
    /// <summary>
    /// When TYPE is null, the bare label is returned. Otherwise TYPE is appended whole after the
    /// trailing space. Unlike CREATE or EDIT, it does not go through TYPE.L, so the term keeps
    /// whatever form the passed WORD has.
    /// </summary>
    public virtual WORD DEVELOPER_MODE(WORD TYPE = null) => TYPE == null ? new WORD("Developer mode") : new WORD("Developer mode ", TYPE);
    public virtual WORD DISABLE(WORD TYPE = null) => TYPE == null ? new WORD("Disable") : new WORD("Disable ", TYPE);
    public virtual WORD SEND(WORD TYPE = null) => TYPE == null ? new WORD("Send") : new WORD("Send ", TYPE);
    public WORD ANALYTICS = new WORD("Analytics");
    #endregion

    #region APP GENERAL
    /// <summary>
    /// Entries built with two texts carry the singular first and the plural second. Single-text
    /// entries such as KARMA or FAILURE have no separate plural spelling.
    /// </summary>
    public WORD LOCATION = new WORD("Location", "Locations");
    public WORD ACTION = new WORD("Action", "Actions");
    public WORD CATEGORY = new WORD("Category", "Categories");
    public WORD POSITION = new WORD("Position", "Positions");
    public WORD PROFILE = new WORD("Profile", "Profiles");
    public WORD TOY = new WORD("Toy", "Toys");
    public WORD RULE = new WORD("Rule", "Rules");
    public WORD REGULATION = new WORD("Regulation", "Regulations");
    public WORD KARMA = new WORD("Karma");
    public WORD IMAGE = new WORD("Image", "Images");
    public WORD SESSION = new WORD("Session", "Sessions");
    public WORD HARD_LIMIT = new WORD("Hard Limit", "Hard Limits");
    public WORD SOFT_LIMIT = new WORD("Soft Limit", "Soft Limits");
    public WORD YELLOW_WORD = new WORD("Yellow Word", "Yellow Words");
    public WORD RED_WORD = new WORD("Red Word", "Red Words");
    public WORD PIN = new WORD("PIN", "PINs");
    public WORD NAME = new WORD("Name", "Names");
    public WORD PROPERTY = new WORD("Property", "Properties");
    public WORD DESCRIPTION = new WORD("Description", "Descriptions");
    public WORD HISTORY = new WORD("History", "Histories");
    public WORD LANGUAGE = new WORD("Language", "Languages");
    public WORD ICON = new WORD("Icon", "Icons");
    public WORD COLOR = new WORD("Color", "Colors");
    public WORD SETTING = new WORD("Setting", "Settings");
    public WORD ELEMENT = new WORD("Element", "Elements");
    public WORD DATABASE = new WORD("Database", "Databases");
    public WORD RATING = new WORD("Rating", "Ratings");
    public WORD FAILURE = new WORD("Failure");
    public WORD CONTENT = new WORD("Content");
    public WORD INTERNET = new WORD("Internet");
    public WORD MOTD = new WORD("Message of the day");
    public WORD FAQ = new WORD("FAQ");
    #endregion

    #region GRAMMAR
    /// <summary>
    /// Pronoun sets read only by Parse, which picks a MALE, FEM or NEUT variant from the profile's
    /// gender. OBJ_FEM and POSS_FEM hold the same English text but stay separate fields because
    /// Parse selects them independently.
    /// </summary>
    public WORD YOU = new WORD("you");
    public WORD SUBJ_MALE = new WORD("he");
    public WORD SUBJ_FEM = new WORD("she");
    public WORD SUBJ_NEUT = new WORD("they");
    public WORD OBJ_MALE = new WORD("him");
    public WORD OBJ_FEM = new WORD("her");
    public WORD OBJ_NEUT = new WORD("them");
    public WORD POSS_MALE = new WORD("his");
    public WORD POSS_FEM = new WORD("her");
    public WORD POSS_NEUT = new WORD("their");

    public WORD NO = new WORD("No");
    public WORD YES = new WORD("Yes");
    public WORD OK = new WORD("OK");
    public WORD ACCEPT = new WORD("Accept");
    public WORD CANCEL = new WORD("Cancel");
    /// <summary>
    /// The escaped quotes are part of the displayed text, so the button label appears inside
    /// quotation marks.
    /// </summary>
    public WORD YES_IM_SURE = new WORD("\"Yes, I am sure!\"");

    public WORD ENABLED = new WORD("enabled");
    public WORD DISABLED = new WORD("disabled");

    public WORD GENERAL = new WORD("General");
    public WORD VARIOUS = new WORD("Various");

    public WORD FROM_CAMERA = new WORD("Camera");
    public WORD FROM_GALLERY = new WORD("Gallery");
    public WORD URL = new WORD("URL");
    public WORD NONE = new WORD("None");
    #endregion

    /// <summary>
    /// Labels for the orientation choice. LANDSCAPE and PORTRAIT carry the word "Always" to set
    /// them apart from AUTO_ROTATE.
    /// </summary>
    public WORD ORIENTATION = new WORD("Screen Orientation");
    public WORD AUTO_ROTATE = new WORD("Auto Rotate");
    public WORD LANDSCAPE = new WORD("Always Landscape");
    public WORD PORTRAIT = new WORD("Always Portrait");
    public WORD UI_SCALE = new WORD("UI Scale");

    public WORD VIEW = new WORD("View");
    public WORD CLONE = new WORD("Clone");
    public WORD DELETE = new WORD("Delete");
    public WORD BACK = new WORD("Back");
    public WORD CLOSE = new WORD("Close");
    public WORD QUIT = new WORD("Quit");
    public WORD BACK_BUTTON_QUIT = new WORD("Click back button again to quit");
    public WORD NOTE = new WORD("Note");
    public WORD HELP = new WORD("Help");
    public WORD PRIVACY = new WORD("Privacy");
    public WORD RANDOMIZE = new WORD("Randomize");
    public WORD FEEDBACK = new WORD("Feedback");

    public WORD MIN_RES_64 = new WORD("You need a minimum resolution of 64");
    public WORD ONLY_NUMBERS_ALLOWED = new WORD("Only numbers allowed!");
    public WORD PIN_CONSTRAINT = new WORD("Your PIN is not long enough!");
    public WORD FAILED_TO_LOAD_IMAGE = new WORD("Failed to load image");

    #region PREMIUM
    public WORD GET_PREMIUM = new WORD("Get Premium");
    public WORD PREMIUM_FEATURES = new WORD("Premium features");
    public WORD CONTINUE_FREE = new WORD("Continue Free");
    public WORD LIMIT_REACHED = new WORD("Limit reached!");
    public WORD PLEASE_BUY = new WORD("Please buy PrineTo Premium to remove all ads and limits.");
    public WORD USING_FREE_VERSION = new WORD("You are using the free version of PrineTo.\nTo cancel all limits and get rid of these annoying ads, please support the developers and get PrineTo Premium.");
    #endregion
    #region LICENCE
    public WORD LICENCE_FAIL = new WORD("License check failed");
    public WORD LICENCE_DESCRIPTION = new WORD("We failed to verify your License. That may occur if you have installed the App from sources other then Google Play. This premium version is not free of charge and you have to buy it. If you think this might be an error, please contact us at license@app-vendor.example!");
    public WORD LICENCE_STORE = new WORD("Open Google Play");
    public WORD LICENSE_RETRY = new WORD("Unable to connect to license server. Make sure to have an active network connection!");
    public WORD LICENSE_SUCCESS = new WORD("License successfully activated");
    #endregion

    public WORD PLAY = new WORD("Playtime");
    public WORD PLANING = new WORD("Planing");
    public WORD AFTERCARE = new WORD("Aftercare");
    public WORD EXITONLY = new WORD("Quit without saving");

    public WORD DATABASE_DELETION_MSG = new WORD("This will clear all your content, imported imanges and your settings except the language and previously sent feedback.\n\nThis can not be undone!\n\nIf you know, what you are doing, please confirm below:");
    public WORD DATABASE_DELETED = new WORD("(╯°□°)╯︵ ┻━┻");

    public WORD APP_INFO = new WORD("App info");
    public WORD APP_VERSION = new WORD("App version");
    public WORD BUNDLE_VERSION = new WORD("Bundle Version");
    public WORD APP_TITLE_TEXT = new WORD("App title");
    public WORD DATABASE_VERSION = new WORD("Database version");

    public WORD PURCHASE_STATUS = new WORD("Purchase status");
    public WORD FREE = new WORD("Free");
    public WORD PREMIUM = new WORD("Premium");

    public WORD PLEASE_ENTER_PIN = new WORD("Please enter your PIN:");
    public WORD SECURITY = new WORD("Security");
    public WORD PIN_PROTECTION = new WORD("PIN Protection");
    public WORD PIN_ACTIVE = new WORD("PIN active");
    public WORD FORGOT_PIN = new WORD("Forgot your PIN?");
    public WORD FORGOT_PIN_MESSAGE = new WORD("You forgot your PIN?\nThat's bad!\nTry Brute force or reinstall the application.\nThere is currently no way to gain back access to the app without the PIN.\nWe're sorry for that.");

    #region TYPES
    /// <summary>
    /// GENDER() indexes this array with (int)GenderType, so entry order and length must follow the
    /// enum's values. Adding a gender means adding its text at the matching position, and also
    /// adding it to the three pronoun switches in Parse.
    /// </summary>
    public string[] GENDERS = new string[] {
        "None",
        "Male",
        "Female",
        "Crossdresser",
        "Transvestite",
        "Male2Female",
        "Female2Male",
        "Transgender",
        "GenderFluid",
        "GenderQueer",
        "Intersex",
        "Butch",
        "Femme",
    };
    /// <summary>
    /// Read by ORIENTATIONTYPE() through (int)OrientationType, so the order must track that enum
    /// exactly.
    /// </summary>
    public string[] ORIENTATIONTYPES = new string[] {
        "None",
        "Straight",
        "Heteroflexible",
        "Bisexual",
        "Homoflexible",
        "Gay",
        "Lesbian",
        "Queer",
        "Pansexual",
        "Evolving",
        "Asexual",
        "Unsure",
    };
    /// <summary>
    /// Read by ROLETYPE() through (int)RoleType. Inserting an entry anywhere but at the position of
    /// a new enum value shifts every later role's label.
    /// </summary>
    public string[] ROLETYPES = new string[]{
        "None",
        "Dominant",
        "Domme",
        "Switch",
        "Submissive",
        "Master",
        "Mistress",
        "Slave",
        "Top",
        "Bottom",
        "Sadist",
        "Masochist",
        "Sadomasochist",
        "Kinkster",
        "Fetishist",
        "Hedonist",
        "Swinger",
        "Voyeur",
        "Princess",
        "Slut",
        "Doll",
        "Sissy",
        "Rigger",
        "LeatherMan",
        "LeatherWoman",
        "Bootblack",
        "Primal",
        "Cuckold",
        "Cuckqueen",
        "Ageplayer",
        "Daddy",
        "Mommby",
        "Brat",
        "Baby",
        "Pet",
        "Kitten",
        "Pony",
        "Vanilla",
        "Undecided",
    };
    /// <summary>
    /// ACTIONTYPE() indexes this array with (int)ActionType. It must keep the same length and order
    /// as ACTIONTYPESHORTS, which is indexed the same way.
    /// </summary>
    public string[] ACTIONTYPES = new string[] {
        "None",
        "Times",
        "Seconds",
        "Minutes",
        "Hours",
        "Days",
    };
    /// <summary>
    /// The first entry is empty, so an Action or Rule whose type maps to index 0 gets no unit from
    /// Parse: a Value of 1 renders as just "1". The other entries are appended with no space, so a
    /// Value of 10 at index 1 becomes "10x".
    /// </summary>
    public string[] ACTIONTYPESHORTS = new string[] {
        string.Empty,
        "x",
        "s",
        "m",
        "h",
        "d",
    };
    #endregion

    /// <summary>
    /// Twelve keypad captions in reading order, three per row, with "*" and "C" flanking "0" on the
    /// last row as on a phone keypad.
    /// </summary>
    public string[] NUMBER_FIELD = new string[]{
        "1","2","3",
        "4","5","6",
        "7","8","9",
        "*","0","C",
    };

    /// <summary>
    /// Fixed prompts with no embedded term, unlike the TYPE-taking builders that follow.
    /// </summary>
    public WORD CREATE_REQUEST = new WORD("Create?");
    public WORD ADD_ONE = new WORD("Please add one");

    /// <summary>
    /// These builders dereference TYPE.L straight away, so TYPE must not be null; only the members
    /// with "= null" defaults accept a missing type.
    /// </summary>
    public virtual WORD CREATE(WORD TYPE) => new WORD("Create ", TYPE.L);
    public virtual WORD NEW(WORD TYPE) => new WORD("New ", TYPE.L);
    public virtual WORD NOTHING_CHOSEN(WORD TYPE) => new WORD("No ", TYPE.L, " chosen yet");
    /// <summary>
    /// The null default gives the bare "Edit" label. Any other value goes through TYPE.L, like
    /// CREATE and NEW.
    /// </summary>
    public virtual WORD EDIT(WORD TYPE = null) => TYPE == null ? new WORD("Edit") : new WORD("Edit ", TYPE.L);
    public virtual WORD MODIFY(WORD TYPE) => new WORD("Modify ", TYPE.L);
    public virtual WORD CHANGE(WORD TYPE) => new WORD("Change ", TYPE.L);
    /// <summary>
    /// Builds a three-part WORD: an empty leading WORD, the term itself, and a WORD holding both
    /// the singular and the plural verb phrase. The term is passed whole rather than through .L, so
    /// it can lead the sentence.
    /// </summary>
    public virtual WORD CHANGED(WORD TYPE) => new WORD(new WORD(), TYPE, new WORD(" has been changed", " have been changed"));
    public virtual WORD CLEAR(WORD TYPE) => new WORD("Clear ", TYPE.L);
    /// <summary>
    /// Same three-part shape as CHANGED, with "cleared" in place of "changed".
    /// </summary>
    public virtual WORD CLEARED(WORD TYPE) => new WORD(new WORD(), TYPE, new WORD(" has been cleared", " have been cleared"));
    public virtual WORD EMPTY(WORD TYPE) => new WORD("You have no ", TYPE.L);
    public virtual WORD REPLACE(WORD TYPE) => new WORD("Replace ", TYPE.L);
    public virtual WORD CHOOSE(WORD TYPE) => new WORD("Choose ", TYPE.L);
    public virtual WORD RESET(WORD TYPE) => new WORD("Reset ", TYPE.L);
    public virtual WORD FAILED(WORD TYPE) => new WORD("Failed ", TYPE.L);
    public virtual WORD SUCCEDED(WORD TYPE) => new WORD("Succeded ", TYPE.L);
    public virtual WORD NUMBER_OF(WORD TYPE) => new WORD("Number of ", TYPE.L);
    /// <summary>
    /// The term comes first and is passed whole, so it starts the sentence; for example,
    /// TOO_SHORT(PIN) puts PIN before " is too short!".
    /// </summary>
    public virtual WORD TOO_SHORT(WORD TYPE) => new WORD(TYPE, " is too short!");
    /// <summary>
    /// The name is spliced between quotes into the middle text. For example, name "Rope" yields the
    /// fragment ` "Rope" ` followed by "exists already!". A null name concatenates as empty quotes.
    /// </summary>
    public virtual WORD EXISTS_ALREADY(WORD TYPE, string name) => new WORD(TYPE, " \"" + name + "\" " , "exists already!");
    /// <summary>
    /// The middle part is an empty WORD, so REGULATION and HISTORY.L are joined with no connecting
    /// text of their own.
    /// </summary>
    public virtual WORD REGULATION_HISTORY => new WORD(REGULATION, new WORD(string.Empty), HISTORY.L);
    /// <summary>
    /// Unlike REGULATION_HISTORY, the connector " at this " is wrapped in its own WORD between the
    /// two terms.
    /// </summary>
    public virtual WORD RULE_AT_LOCATION => new WORD(RULE.L, new WORD(" at this "), LOCATION.L);
    #region EXCEPTIONS
    /// <summary>
    /// Prefixes the message with the same emoticon used by DATABASE_DELETED. MSG is concatenated as
    /// is, so a null MSG leaves only the prefix.
    /// </summary>
    public virtual WORD EXCEPTION(string MSG) => new WORD("(╯°□°)╯︵ ┻━┻ " + MSG + string.Empty);
    /// <summary>
    /// The whole sentence is flattened to a string before wrapping. For example, actual 3 and limit
    /// 3 give "(3/3). " followed by the PLEASE_BUY text converted through (string). The type term
    /// goes through TYPE.L.S.
    /// </summary>
    public virtual WORD YOU_HAVE_REACHED_LIMIT(WORD TYPE, int actual, int limit) => new WORD("You have reached the limit of " + TYPE.L.S + " (" + actual + "/" + limit + "). " + (string)PLEASE_BUY);
    /// <summary>
    /// -1 is the default and selects the generic message with no count. Any other value is written
    /// as an ordinal inside the longer message.
    /// </summary>
    public virtual WORD LICENSE_FAIL(int times = -1)
    {
        if (times == -1)
        {
            return new WORD("License validation failed. If this happens 5 times in a sequence, the app will block itself for security reasons...");
        }
        else
        {
            string th;
            // Only 1, 2 and 3 have their own suffixes; every other value takes "th". So 2 renders
            // "2nd", 4 renders "4th", and 0 renders "0th".
            switch (times)
            {
                case 1: th = "st"; break;
                case 2: th = "nd"; break;
                case 3: th = "rd"; break;
                default: th = "th"; break;
            }
            return new WORD("License validation failed for the " + times + th + " time. If this happens 5 times in a sequence, the app will block itself for security reasons...");
        }
    }
    #endregion

    public virtual WORD START(WORD TYPE) => new WORD("Start ", TYPE.L);
    public virtual WORD START_NEW(WORD TYPE) => new WORD("Start new ", TYPE.L);
    public virtual WORD CONTINUE(WORD TYPE) => new WORD("Continue ", TYPE.L);
    /// <summary>
    /// The question mark is passed as a third part, so the term sits between the verb and the
    /// punctuation.
    /// </summary>
    public virtual WORD END(WORD TYPE) => new WORD("End ", TYPE.L, "?");
    public virtual WORD REMOVE_FROM(WORD TYPE) => new WORD("Remove from ", TYPE.L);
    /// <summary>
    /// Passes SESSION whole and HISTORY through .L with no connector WORD in between, unlike
    /// REGULATION_HISTORY.
    /// </summary>
    public virtual WORD SESSION_HISTORY => new WORD(SESSION, HISTORY.L);
    /// <summary>
    /// The session term is embedded mid-sentence through SESSION.L, and the rest of the warning is
    /// split around it.
    /// </summary>
    public virtual WORD THIS_WILL_RESET_SESSION => new WORD("This will reset the ", SESSION.L, ". Tap the back button again to leave.");
    public virtual WORD EXITSAVE => new WORD("Save in ", HISTORY.L);
    /// <summary>
    /// TYPE is flattened with the explicit string conversion and placed inside quotes. Whatever
    /// WORD the caller passes, including server-provided text wrapped in a WORD, is shown verbatim.
    /// </summary>
    public virtual WORD SERVER_RESPONDED(WORD TYPE) => new WORD("Server Responded: \"" + (string)TYPE + "\"");

    public virtual WORD CONFIGURE(WORD TYPE = null) => TYPE == null ? new WORD("Configure...") : new WORD("Configure ", TYPE);
    /// <summary>
    /// The label inside this text comes from whatever Engine.GetInstance().Translate() returns, not
    /// from this instance's PRESET_API field. The engine instance must therefore exist before this
    /// is called.
    /// </summary>
    public virtual WORD UPLOAD_CONFIRMATION() => new WORD("This will upload your item to your configured " + (string)Engine.GetInstance().Translate().PRESET_API + ".\r\nWe will review your request and stylize your image (should you choose to upload it), because Google does not allow explicit content.\r\nOnly the data of the previously shown popup-window will be sent. We will NOT receive any personal information!");
    public virtual WORD INCLUDE(WORD TYPE) => new WORD("Include ", TYPE.L);
    public virtual WORD EXCLUDE(WORD TYPE) => new WORD("Exclude ", TYPE.L);
    public virtual WORD HAS_BEEN_SHARED(WORD TYPE) => new WORD(TYPE, " has been shared");
    /// <summary>
    /// Null gives the generic "Share..." entry; a given type is appended whole after "Share to ".
    /// </summary>
    public virtual WORD SHARE_TO(WORD TYPE = null) => TYPE == null ? new WORD("Share...") : new WORD("Share to ", TYPE);
    public virtual WORD ADD(WORD TYPE) => new WORD("Add ", TYPE);
    public virtual WORD NO_(WORD TYPE) => new WORD("No ", TYPE);
    public virtual WORD DOWNLOAD(WORD TYPE = null) => TYPE == null ? new WORD("Download") : new WORD("Download ", TYPE);
    public virtual WORD ADDED(WORD TYPE) => new WORD(TYPE, " has been added");
    public virtual WORD GOTO(WORD TYPE) => new WORD("Go to ", TYPE);

    /// <summary>
    /// A new array on every read, built from the current NAME, DESCRIPTION and CATEGORY texts.
    /// Positions 0, 1 and 2 are the sort choices, so callers that store an index depend on this
    /// order.
    /// </summary>
    public string[] SORT_METHODS => new string[] {
        (string)NAME,
        (string)DESCRIPTION,
        (string)CATEGORY,
    };
    #region TYPE_TO_STRING_HELPERS
    /// <summary>
    /// Each helper casts the enum to int and indexes its table directly. A value outside the table
    /// throws IndexOutOfRangeException, and a value whose position was shifted silently returns a
    /// neighbour's label.
    /// </summary>
    public string GENDER(GenderType g) => GENDERS[(int)g];
    public string ORIENTATIONTYPE(OrientationType type) => ORIENTATIONTYPES[(int)type];
    public string ROLETYPE(RoleType type) => ROLETYPES[(int)type];
    public string ACTIONTYPE(ActionType type) => ACTIONTYPES[(int)type];
    public string ACTIONTYPESHORT(ActionType type) => ACTIONTYPESHORTS[(int)type];
    #endregion
    /// <summary>
    /// Wraps text in a Unity rich-text color tag. The color string is inserted unchanged, so a name
    /// or a "#RRGGBB" value both work as long as the tag parser accepts them.
    /// </summary>
    public string Colorize(string color, string text) => "<color=\"" + color + "\">" + text + "</color>";
    /// <summary>
    /// Unity converts the float Color implicitly to Color32, turning 0..1 channels into bytes
    /// before formatting. Color(1, 0, 0) therefore becomes "#FF0000".
    /// </summary>
    public string Colorize(Color color, string text) => "<color=\"" + ColorToHashCode(color) + "\">" + text + "</color>";
    /// <summary>
    /// Each channel is formatted as two uppercase hex digits, and alpha is dropped. For example,
    /// (255, 128, 0) gives "#FF8000". Because this is a public field, Colorize(Color) uses whatever
    /// delegate is currently assigned.
    /// </summary>
    public Func<Color32, string> ColorToHashCode = (Color32 c) => "#" + c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2");
    private static Func<Color32, string> wl;

    public enum GEN
    {
        M,
        F,
        N
    }

    #region FREE_VERSION_ADVERTISEMENTS
    /// <summary>
    /// Re-read on every access, so it reflects the current proVersion flag. When the flag is false,
    /// the FREE label in square brackets is appended after a space; otherwise an empty string is
    /// added.
    /// </summary>
    public WORD APP_TITLE => new WORD(RAW_APP_TITLE, (Engine.GetInstance().GetConfig().proVersion ? string.Empty : " [" + (string)FREE + "]"));
    #endregion

    /// <summary>
    /// Expands placeholders in a stored text for display. Pronoun and name tokens are expanded only
    /// when a profile is loaded, and $num only when the caller is an Action or a Rule. With
    /// truncate set, the result is then cut to its first line and to 32 characters.
    /// TempData.profile itself must be non-null because its DBID is read first.
    /// </summary>
    public string Parse(string name, IDBObject caller, bool truncate = true)
    {
        // A profile whose DBID is NULL counts as not loaded. In that case $name, $obj, $subj and
        // $poss stay in the text literally.
        if (!(TempData.profile.DBID is NULL))
        {
            // Replace $name with Profile Name
            name = name.Replace("$name", TempData.profile.Name);

            // Replace $obj with Gender-Object-Pronoun
            string o = string.Empty;
            // Maps every listed GenderType to one of the three object pronouns. A gender with no
            // case leaves o empty, so "$obj" is removed rather than left in place. The two
            // switches below use the same grouping for subject and possessive forms.
            switch (TempData.profile.Gender)
            {
                case GenderType.Transvestite: o = (string)OBJ_FEM; break;
                case GenderType.Transgender: o = (string)OBJ_NEUT; break;
                case GenderType.None: o = (string)OBJ_NEUT; break;
                case GenderType.Male2Female: o = (string)OBJ_FEM; break;
                case GenderType.Male: o = (string)OBJ_MALE; break;
                case GenderType.Intersex: o = (string)OBJ_NEUT; break;
                case GenderType.GenderQueer: o = (string)OBJ_NEUT; break;
                case GenderType.GenderFluid: o = (string)OBJ_NEUT; break;
                case GenderType.Femme: o = (string)OBJ_FEM; break;
                case GenderType.Female2Male: o = (string)OBJ_MALE; break;
                case GenderType.Female: o = (string)OBJ_FEM; break;
                case GenderType.Crossdresser: o = (string)OBJ_NEUT; break;
                case GenderType.Butch: o = (string)OBJ_MALE; break;
            }
            // String.Replace is ordinal and case-sensitive, so only the exact lowercase token is
            // substituted, and every occurrence is replaced.
            name = name.Replace("$obj", o);

            // Replace $subj with Gender-Subject-Pronoun
            string s = string.Empty;
            switch (TempData.profile.Gender)
            {
                case GenderType.Transvestite: s = (string)SUBJ_FEM; break;
                case GenderType.Transgender: s = (string)SUBJ_NEUT; break;
                case GenderType.None: s = (string)SUBJ_NEUT; break;
                case GenderType.Male2Female: s = (string)SUBJ_FEM; break;
                case GenderType.Male: s = (string)SUBJ_MALE; break;
                case GenderType.Intersex: s = (string)SUBJ_NEUT; break;
                case GenderType.GenderQueer: s = (string)SUBJ_NEUT; break;
                case GenderType.GenderFluid: s = (string)SUBJ_NEUT; break;
                case GenderType.Femme: s = (string)SUBJ_FEM; break;
                case GenderType.Female2Male: s = (string)SUBJ_MALE; break;
                case GenderType.Female: s = (string)SUBJ_FEM; break;
                case GenderType.Crossdresser: s = (string)SUBJ_NEUT; break;
                case GenderType.Butch: s = (string)SUBJ_MALE; break;
            }
            name = name.Replace("$subj", s);

            // Replace $poss with Gender-Possessive-Pronoun
            string p = string.Empty;
            switch (TempData.profile.Gender)
            {
                case GenderType.Transvestite: p = (string)POSS_FEM; break;
                case GenderType.Transgender: p = (string)POSS_NEUT; break;
                case GenderType.None: p = (string)POSS_NEUT; break;
                case GenderType.Male2Female: p = (string)POSS_FEM; break;
                case GenderType.Male: p = (string)POSS_MALE; break;
                case GenderType.Intersex: p = (string)POSS_NEUT; break;
                case GenderType.GenderQueer: p = (string)POSS_NEUT; break;
                case GenderType.GenderFluid: p = (string)POSS_NEUT; break;
                case GenderType.Femme: p = (string)POSS_FEM; break;
                case GenderType.Female2Male: p = (string)POSS_MALE; break;
                case GenderType.Female: p = (string)POSS_FEM; break;
                case GenderType.Crossdresser: p = (string)POSS_NEUT; break;
                case GenderType.Butch: p = (string)POSS_MALE; break;
            }
            name = name.Replace("$poss", p);
        }

        // Replace $num with Action-Number+Unit
        if (caller is AppSQL.Action)
        {
            // The number and unit are joined with no space using ACTIONTYPESHORT. For example,
            // Value 5 with a type at index 3 becomes "5m". A null caller fails both type checks
            // and leaves $num untouched.
            name = name.Replace("$num", ((AppSQL.Action)caller).Value + string.Empty + ACTIONTYPESHORT(((AppSQL.Action)caller).Type));
        }

        // Replace $num with Rule-Number+Unit
        if (caller is Rule)
        {
            // The same substitution for Rules, which carry their own Value and Type. Because
            // Replace consumes every "$num", a later check would find nothing left to replace.
            name = name.Replace("$num", ((Rule)caller).Value + string.Empty + ACTIONTYPESHORT(((Rule)caller).Type));
        }

        // Truncate text at linebreak or longer than 32 chars
        if (truncate)
        {
            // Keeps only the text before the first newline. A newline at position 0 is not cut,
            // because the check requires an index above 0.
            if (name.IndexOf("\n") > 0)
            {
                name = name.Substring(0, name.IndexOf("\n"));
            }
            // Texts longer than 32 characters keep their first 32 and gain "...", so a
            // 40-character name comes back as 35 characters. Texts of exactly 32 are unchanged.
            if (name.Length > 32)
            {
                name = name.Substring(0, 32) + "...";
            }
        }

        return name;
    }
}

// Help Popup Stuff
public partial class Language : AppUtils
{
    /// <summary>
    /// The second part of Language holds the texts for the guided help popups, the rating prompt
    /// and the feedback form.
    /// </summary>
    public WORD WEB_HELP = new WORD("Online Manual");

    public WORD DISABLE_TOUR = new WORD("Disable Help Popups");
    public WORD NOW_DISABLED_TOUR = new WORD("The guided tour is now OFF. We will no longer show you these popups!");

    public WORD ENABLE_TOUR = new WORD("Enable Help Popups");
    /// <summary>
    /// An array of separate messages rather than one WORD. Each element is its own text, in array
    /// order, so reordering changes the sequence the user sees.
    /// </summary>
    public WORD[] NOW_ENABLED_TOUR = new WORD[] {
        new WORD("The guided tour is now ON. We will show you useful notifications again!"),
        new WORD("We will NOT show popups that you have already seen, though."),
        new WORD("You can restart the help with the button below the one just pressed!"),
    };

    /// <summary>
    /// Paired with NOW_RESTART, the confirmation text that describes what pressing this button did.
    /// </summary>
    public WORD RESTART_TOUR = new WORD("Restart Help Popups");
    public WORD NOW_RESTART = new WORD("We have marked all help popups as unread, so they will show up once again!");

    public WORD LIKE_THE_APP = new WORD("Do you like this App?");
    public WORD RATE_THE_APP = new WORD("Why not leave a Rating?");
    public WORD LEAVE_FEEDBACK = new WORD("Why not leave some Feedback?");
    public WORD DISMISS = new WORD("Dismiss");

    public WORD RATE = new WORD("Rate");
    /// <summary>
    /// These two texts end with "..." and read as field hints for the feedback form, with the
    /// e-mail marked as optional.
    /// </summary>
    public WORD EMAIL = new WORD("EMail (Optional)...");
    public WORD FEEDBACK_MESSAGE = new WORD("Feedback message...");

    /// <summary>
    /// The first message tells the user to press the popups to cycle through them, so the array's
    /// order is the reading order.
    /// </summary>
    public WORD[] TOUR_WELCOME = new WORD[] {
        new WORD("Welcome to PrineTo!\nThese notifications will guide you through the app.\n[Press them to cycle through]"),
        new WORD("If you don't want them, you can disable these help popups in the 'Settings' section of the app."),
        new WORD("For more detailed information, check out our online manual, which is also linked in 'Settings'."),
    };
    /// <summary>
    /// Each TOUR_ array holds the messages for one screen. Element counts differ per screen, from a
    /// single entry in TOUR_CONTENT to five in TOUR_ACTIONS.
    /// </summary>
    public WORD[] TOUR_PROFILES = new WORD[]
    {
        new WORD("This is where you can create your Profiles. Just click the + Icon to create one."),
        new WORD("Each Profile is usually one Person and keeps its own Karma, Regulations, and Limits."),
        new WORD("When you created a Profile you can long-Press the Button to get extra Options. This works on most Buttons!"),
        new WORD("You can also Click the Image of a Profile and most other Items to make it larger. In this Mode you can also zoom freely!"),
    };
    public WORD[] TOUR_SELECT_LOCATION = new WORD[]
    {
        new WORD("This is where you start your Session. You need to have at least one Location to select before you can start."),
        new WORD("The Location will use the linked Toys to determine which Toys, Positions and Actions you can use at this Location."),
        new WORD("If you really want to, you can skip linking Items, so the App will just display everything without Filtering."),
    };
    public WORD[] TOUR_LIMITS = new WORD[]
    {
        new WORD("You can select Limits per Profile. These are Actions that your sub does not feel comfortable with."),
        new WORD("You will have to create Actions in the content section before you can select them here."),
        new WORD("Soft Limits are just for Information. Hard Limits will be automatically excluded from this Profile, though."),
    };
    public WORD[] TOUR_KARMA = new WORD[]
    {
        new WORD("This is the Karma Graph for this Profile. It shows how good or bad the Person has been over Time."),
        new WORD("Karma will be deducted if someone breaks a Rule and can be directly modified here by entering a positive or negative value."),
        new WORD("Karma will also change, when you go into a Session and start trading Karma for Rewards or Punishments. See the Online Manual for more Info."),
    };
    public WORD[] TOUR_PROFILE_REGULATION = new WORD[]
    {
        new WORD("This is your Black-Book. Select Regulations from the Content Section that should apply to this Profile here."),
        new WORD("After that, you can Click a Regulation to mark it broken. The App will keep a note and the Date/Time."),
        new WORD("If you press and Hold the Regulation you can remove it from the Profile or view its History."),
    };
    public WORD[] TOUR_CONTENT = new WORD[]
    {
        new WORD("In this Section, you can customize your PrineTo experience. Create your own Locations, Positions, Actions, etc."),
    };
    public WORD[] TOUR_IMAGES = new WORD[]
    {
        new WORD("This page shows all the images you have imported, you can name them and also replace any image with another one"),
        new WORD("Note that there is NO Add-Button because you always import images directly in the creation dialog of other items."),
    };
    public WORD[] TOUR_CATEGORIES = new WORD[]
    {
        new WORD("Categories can be used to group your Items and make it easier to find what you are looking for."),
        new WORD("They also make selecting things easier, because you can always select a whole group for something."),
        new WORD("But that is still not all. Categories introduce a complex Logic System into the App! Please check the Online Manual for more Info!"),
    };
    public WORD[] TOUR_REGULATIONS = new WORD[]
    {
        new WORD("This Feature makes this app your very own PIN protected black-book!"),
        new WORD("Regulations are permanent Rules that exist not only during a Session. (E.g. Be Obedient)"),
        new WORD("Regulations can be activated per Profile so you can create multiple Profiles with different Regulations."),
        new WORD("In the Profile Section, you can mark Regulations broken and the app will keep a tally and also reduce Karma."),
    };
    public WORD[] TOUR_RULES = new WORD[]
    {
        new WORD("Rules are meant to be something that is active while you perform your Actions."),
        new WORD("Rules are similar to Actions, except the fact that Rules can be broken!"),
        new WORD("E.g. The Rule could be: Be silent for 5 Minutes, while you perform some Action."),
    };
    public WORD[] TOUR_LOCATIONS = new WORD[]
    {
        new WORD("Locations are the basis for every session. You select it when starting a session."),
        new WORD("From that, the app can deduce, which toys and therefore positions, are available to you."),
        new WORD("For that to work, you have to tell SlapLap which toys you have available at the locations."),
    };
    public WORD[] TOUR_TOYS = new WORD[]
    {
        new WORD("Toys are basically every hardware item you have lying around to be used in your sessions."),
        new WORD("Rope, chain and whatever comes to mind!"),
    };
    public WORD[] TOUR_POSITIONS = new WORD[]
    {
        new WORD("Positions are used for outlining positions. These can be simple positions or also restraints."),
        new WORD("If there are toys (rope,chain, etc.) that you need for the position, you can select them here."),
        new WORD("When going into a session and selecting a location the app will not display positions that are missing items!"),
    };
    /// <summary>
    /// These texts describe the Actions screen in terms of the ActionType choices "None", "Times"
    /// and the time units, which are the same names listed in ACTIONTYPES.
    /// </summary>
    public WORD[] TOUR_ACTIONS = new WORD[]
    {
        new WORD("Actions are everything that you are planning to to with your sub. They can have a karma value and a type."),
        new WORD("If you select a time, the session will later display a countdown for that time. (E.g. Keep Silent for 10 minutes)"),
        new WORD("If you select 'Times', the session will display a counter that decrements for every press. (E.g. Do something 10x)"),
        new WORD("You can also select 'None' for actions, that will only apply once (E.g. Blindfold someone)."),
        new WORD("Actions with negative Karma are usually Punishments, actions with positive Karma are Rewards."),
    };
    public WORD[] TOUR_API = new WORD[]
    {
        new WORD("This is our preset API interface. It allows you to browse and download ready-made toys, positions, actions, etc. into PrineTo"),
        new WORD("If you are interested in how this works and why we chose to use this method instead of pre-filling the app with content, please check the FAQ on our Homepage!"),
        new WORD("You can find a link to the FAQ below the preset API Button"),
    };
}

// Preset API Stuff
public partial class Language
{
    /// <summary>
    /// The third part of Language holds the texts for browsing, uploading and configuring the
    /// preset API, plus the server error messages.
    /// </summary>
    public WORD FILTER_OPTION = new WORD("Filter option", "Filter options");

    /// <summary>
    /// Labels for the item filter choices, from all items down to the user's own.
    /// </summary>
    public WORD ALL = new WORD("All");
    public WORD PUBLISHED = new WORD("Published");
    public WORD PENDING = new WORD("Pending");
    public WORD MY_ITEMS = new WORD("My Items");

    public WORD CREATE_NEW_ITEM = new WORD("Create new item...");
    public WORD UPLOAD_ERROR = new WORD("Item upload failed");
    public WORD UPLOAD_SUCCESSFULL = new WORD("Item uploaded successfully!");

    public WORD REQUEST_TIMEOUT = new WORD("Server didn't respond. Please try again later.");
    public WORD ONLINE_FEEDBACK = new WORD("Online feedback...");
    public WORD TRY_AGAIN = new WORD("Try again");
    public WORD PRESET_API = new WORD("Preset API");
    public WORD API_URL = new WORD("API URL");
    public WORD API_TOKEN = new WORD("API Key");
    public WORD INVALID_API_URL = new WORD("Invalid API URL!");
    public WORD API_CONFIGURED = new WORD("Preset API configured successfully!");
    public WORD API_DISABLED = new WORD("Preset API has been disabled!");
    public WORD BAD_SERVER_RESPONSE = new WORD("Bad Server response.");
    public WORD TRY_AGAIN_LATER = new WORD("Please try again later!");
    public WORD FEEDBACK_RECEIVED = new WORD("Thank you! Your feedback has been received!");
    public WORD FEEDBACK_RESPONSE = new WORD("Feedback response");
    public WORD FEEDBACK_RESPONSE_RECEIVED = new WORD("You received a response to your previously sent feedback.\nNote, that we did not receive any personal information with your submission.");
    public WORD SHOW_ME = new WORD("Show me!");
    public WORD NOT_NOW = new WORD("Not now!");

    /// <summary>
    /// Each server error message carries its error code in its field name. The codes have no shared
    /// numbering, so each lookup must use the exact field.
    /// </summary>
    public WORD ERROR_100 = new WORD("Invalid API call!");
    public WORD ERROR_20 = new WORD("Invalid Token!");
    public WORD ERROR_948 = new WORD("Missing Token!");
    public WORD ERROR_1337 = new WORD("Missing Message!");

    /// <summary>
    /// Ends with a space so the chosen sort method can follow the label directly.
    /// </summary>
    public WORD SORT_METHOD = new WORD("Method: ");
    public WORD MAX_IMAGE_RESOLUTION = new WORD("Max image resolution");
    public WORD JUST_REMOVE = new WORD("Remove without outcome");
    public WORD LOAD_MORE = new WORD("Load more...");
    /// <summary>
    /// Labels for the ordering choices offered when browsing preset items.
    /// </summary>
    public WORD LATEST = new WORD("Latest");
    public WORD MOST_POPULAR = new WORD("Most popular");
    public WORD MOST_VIEWED = new WORD("Most viewed");
    public WORD MOST_DOWNLOADED = new WORD("Most downloaded");
    public WORD FEATURED = new WORD("Featured");
    public WORD NO_RESULTS = new WORD("No results");
    public WORD LOADING = new WORD("Loading...");
    public WORD DOWNLOADED_IMAGE = new WORD("(Downloaded Image)");
    public WORD NO_FILTER = new WORD("No Filter");
    public WORD SEARCH = new WORD("Search...");
    public WORD FIND = new WORD("Find");
    public WORD COUNT = new WORD("Count");
    public WORD NEXT = new WORD("Next");
    public WORD I_AGREE = new WORD("I agree!");
}
