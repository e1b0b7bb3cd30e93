/*
 * Supplies German text for the app's interface. The constructor fills the label fields inherited
 * from Language with WORD values, and the overridden methods and properties build phrases around a
 * WORD argument each time they are called. Nouns carry a singular, a plural and a grammatical
 * gender, and builders such as NO_, NEW and EMPTY branch on that gender to pick the matching
 * article. Each composed phrase is a new WORD whose singular comes from the parts' singular forms
 * and whose plural comes from their plural forms, so a caller can use either. Several builders
 * accept a null argument and then return the bare verb instead.
 */
using UnityEngine;

public class DE : Language {
    /// <summary>
    /// Runs the Language base constructor first and then assigns the inherited fields, so each
    /// value set here replaces whatever the base left there; fields not assigned here keep the
    /// base's value.
    /// </summary>
    public DE() : base() {
        //App related
        langName = "Deutsch";

        //Error Related
        ERROR_NOTIFICATION = new WORD("Ein Fehler ist aufgetreten");
        // Plain messages use the single-string WORD, so the singular and plural hold the same text
        // and every composing constructor reads it the same way.
        ERROR_REPORT_NOTIFICATION = new WORD("Vielen Dank für Ihre Unterstützung!");
        // The \n escape puts a line break inside the message text itself.
        ERROR_REPORT = new WORD("Möchtest du einen Fehlerbericht an unser Entwicklerteam senden und uns mitteilen, wie wir diesen Fehler reproduzieren können?\nDabei werden keine Personalisierten Inhalte gesendet und es bleibt alles vollständig anonym.");
        REPORT_MESSAGE = new WORD("Fehlerbericht...");
        NO_THANKS = new WORD("Zurück");
        SEND_REPORT = new WORD("Senden");
        DEVELOPER_SETTINGS = new WORD("Entwicklereinstellungen");
        ANALYTICS = new WORD("Analytics");

        //WORD(singular, plural, gender)
        LOCATION = new WORD("Ort", "Orte", GEN.M);
        ACTION = new WORD("Aktion", "Aktionen", GEN.F);
        CATEGORY = new WORD("Kategorie", "Kategorien", GEN.F);
        POSITION = new WORD("Stellung", "Stellungen", GEN.F);
        PROFILE = new WORD("Profil", "Profile", GEN.N);
        TOY = new WORD("Spielzeug", "Spielzeuge", GEN.N);
        RULE = new WORD("Regel", "Regeln", GEN.F);
        REGULATION = new WORD("Vorschrift", "Vorschriften", GEN.F);
        // With only a singular and a gender, the plural repeats "Karma", so composed phrases read
        // the same in both number forms.
        KARMA = new WORD("Karma", GEN.N);
        IMAGE = new WORD("Bild", "Bilder", GEN.N);
        SESSION = new WORD("Session", "Sessions", GEN.F);
        // These terms stay in English but are neuter, so NEW(HARD_LIMIT) gives "Neues Hard Limit"
        // and EMPTY(HARD_LIMIT) gives "Du hast noch kein Hard Limit erstellt".
        HARD_LIMIT = new WORD("Hard Limit", "Hard Limits", GEN.N);
        SOFT_LIMIT = new WORD("Soft Limit", "Soft Limits", GEN.N);
        YELLOW_WORD = new WORD("Yellow Word", "Yellow Words", GEN.N);
        RED_WORD = new WORD("Red Word", "Red Words", GEN.N);
        PIN = new WORD("PIN", "PINs", GEN.F);

        //Others
        NAME = new WORD("Name", "Namen", GEN.M);
        PROPERTY = new WORD("Eigenschaft", "Eigenschaften", GEN.F);
        DESCRIPTION = new WORD("Beschreibung", "Beschreibungen", GEN.F);
        // SESSION_HISTORY, REGULATION_HISTORY and EXITSAVE also read HISTORY and rebuild their
        // text from it on each access, so changing it changes those labels too.
        HISTORY = new WORD("Verlauf", "Verläufe", GEN.M);
        LANGUAGE = new WORD("Sprache", "Sprachen", GEN.F);
        ICON = new WORD("Icon", "Icons", GEN.N);
        COLOR = new WORD("Farbe", "Farben", GEN.F);
        SETTING = new WORD("Einstellung", "Einstellungen", GEN.F);
        ELEMENT = new WORD("Element", "Elemente", GEN.N);
        DATABASE = new WORD("Datenbank", "Datenbanken", GEN.F);
        RATING = new WORD("Bewertung", "Bewertungen", GEN.F);
        FAILURE = new WORD("Misachtung", GEN.F);
        CONTENT = new WORD("Inhalt", "Inhalte", GEN.M);


        // Pronouns use the single-string constructor, so each has the default neuter gender and
        // one text for both numbers.
        YOU = new WORD("du");
        SUBJ_MALE = new WORD("er");
        SUBJ_FEM = new WORD("sie");
        SUBJ_NEUT = new WORD("sie");
        OBJ_MALE = new WORD("ihn");
        OBJ_FEM = new WORD("sie");
        OBJ_NEUT = new WORD("sie");
        POSS_MALE = new WORD("sein");
        POSS_FEM = new WORD("ihr");
        POSS_NEUT = new WORD("ihr");


        //Commonly used phrases
        NO = new WORD("Nein");
        YES = new WORD("Ja");
        OK = new WORD("OK");
        ACCEPT = new WORD("Akzeptieren");
        CANCEL = new WORD("Abbrechen");
        // The escaped quotes are part of the stored text, so the label itself contains quotation
        // marks.
        YES_IM_SURE = new WORD("\"Ja, ich bin mir sicher!\"");
        ENABLED = new WORD("aktiv");
        DISABLED = new WORD("inaktiv");
        // Two strings without a gender give different singular and plural texts, while the gender
        // stays at the neuter default.
        GENERAL = new WORD("Allgemein", "Allgemeine");
        VARIOUS = new WORD("Verschiedenes", "verschiedene");
        FROM_CAMERA = new WORD("Kamera");
        FROM_GALLERY = new WORD("Galerie");
        URL = new WORD("URL");
        NONE = new WORD("Keine");

        //Common labels
        ORIENTATION = new WORD("Bildschirmausrichtung");
        AUTO_ROTATE = new WORD("Auto rotieren");
        LANDSCAPE = new WORD("Immer Querformat");
        PORTRAIT = new WORD("Immer Hochformat");
        UI_SCALE = new WORD("App Skalierung");
        VIEW = new WORD("Ansicht");
        CLONE = new WORD("Kopieren");
        DELETE = new WORD("Löschen");

        //Buttons
        BACK = new WORD("Zurück");
        CLOSE = new WORD("Schließen");
        QUIT = new WORD("Beenden");
        BACK_BUTTON_QUIT = new WORD("Zum Beenden, Zurücktaste erneut drücken");
        NOTE = new WORD("Notiz", "Notizen");
        HELP = new WORD("Hilfe");
        PRIVACY = new WORD("Privatsphäre");
        RANDOMIZE = new WORD("Zufällig");

        //Error / Warning popup texts

        MIN_RES_64 = new WORD("Eine minimale auflösung von 64 ist erforderlich");
        ONLY_NUMBERS_ALLOWED = new WORD("Es sind nur Zahlen erlaubt!");
        PIN_CONSTRAINT = new WORD("Deine PIN ist zu kurz!");
        FAILED_TO_LOAD_IMAGE = new WORD("Failed to load image");

        //Aftershot related labels
        GET_PREMIUM = new WORD("Premium kaufen");
        PREMIUM_FEATURES = new WORD("Premium features");
        CONTINUE_FREE = new WORD("Gratis fortfahren");
        LIMIT_REACHED = new WORD("Limit erreicht!");
        // YOU_HAVE_REACHED_LIMIT also appends PLEASE_BUY, so its wording appears in both messages.
        PLEASE_BUY = new WORD("Bitte kaufe SlapLab Premium, um alle Limits aufzuheben und die nervigen Ads zu entfernen.");
        USING_FREE_VERSION = new WORD("Du nutzt zurzeit SlapLab Free.\nUm alle Limits aufzuheben und die nervigen Ads zu entfernen, unterstütze uns bitte und kaufe SlapLab Premium");

        LICENCE_FAIL = new WORD("Lizenz nicht gefunden!");
        LICENCE_DESCRIPTION = new WORD("Beim überprüfen der Lizenz wurde festgestellt, dass die App nicht auf Google Play erworben wurde! Dies kann auftreten wenn die App über illegale Quellen installiert wurde. Sollte dies ein Fehler und die App legal erworben worden sein, wenden Sie sich bitte an licence@support.example");
        LICENCE_STORE = new WORD("Öffne Google Play");

        LICENSE_RETRY = new WORD("Konnte keine Verbindung zum Lizenzserver herstellen. Stelle bitte sicher, dass eine aktive Internetverbindung besteht!");
        LICENSE_SUCCESS = new WORD("Lizenz erfolgreich aktiviert");

        //App specific limits and labels
        PLAY = new WORD("Playtime");
        PLANING = new WORD("Planung", "Planungen");
        AFTERCARE = new WORD("Aftercare");
        EXITONLY = new WORD("Nicht speichern");

        // Paragraphs are separated by \n\n inside one string, and the whole text is a single-form
        // WORD.
        DATABASE_DELETION_MSG = new WORD("Alle von dir hinzugefügten Inhalte, einschließlich der App-Galerie mit importierten Bildern werden Gelöscht. Davon ausgenommen sind die App-Sprache und zuvor abgegebens Feedback.\n\nDas kann nicht rückgängig gemacht werden!\n\nWenn du weißt, was du tust, dann bestätige dies bitte unten:");
        DATABASE_DELETED = new WORD("(╯°□°)╯︵ ┻━┻");

        APP_INFO = new WORD("App Info");
        APP_VERSION = new WORD("App Version");
        BUNDLE_VERSION = new WORD("Bundle Version");
        APP_TITLE_TEXT = new WORD("App Titel");
        DATABASE_VERSION = new WORD("Datenbank Version");
        PURCHASE_STATUS = new WORD("Kaufstatus");

        //PIN Related
        PLEASE_ENTER_PIN = new WORD("Bitte gib deine PIN ein:");
        SECURITY = new WORD("Sicherheit");
        PIN_PROTECTION = new WORD("PIN Schutz");
        PIN_ACTIVE = new WORD("PIN aktiv");
        FORGOT_PIN = new WORD("PIN vergessen?");
        FORGOT_PIN_MESSAGE = new WORD("Du hast deine PIN vergessen?\nDas ist schlecht!\nVersuche es mit Brute Force oder installiere die App neu.\nEs gibt zur Zeit leider keine Möglichkeit, ohne PIN Zugriff auf die App zu bekommen.\nDas tut uns leid.");

        // These profile attribute lists stay in English, and an entry's position is its index, as
        // the trailing comments mark. Inserting or reordering entries changes which text any index
        // refers to.
        GENDERS = new string[]{
            "None",             //0
            "Male",             //1
            "Female",           //2
            "Crossdresser",     //3
            "Transvestite",     //4
            "Male2Female",      //5
            "Female2Male",      //6
            "Transgender",      //7
            "GenderFluid",      //8
            "GenderQueer",      //9
            "Intersex",         //10
            "Butch",            //11
            "Femme"};           //12

        // The same positional rule as GENDERS applies here, with indices 0 to 11 and entry 0 being
        // "None".
        ORIENTATIONTYPES = new string[]{
            "None",             //0
            "Straight",         //1
            "Heteroflexible",   //2
            "Bisexual",         //3
            "Homoflexible",     //4
            "Gay",              //5
            "Lesbian",          //6
            "Queer",            //7
            "Pansexual",        //8
            "Evolving",         //9
            "Asexual",          //10
            "Unsure"};          //11

        // Indices run from 0 to 38 as marked, with entry 0 being "None", under the same positional
        // rule as GENDERS.
        ROLETYPES = new string[]{
            "None",             //0
            "Dominant",         //1
            "Domme",            //2
            "Switch",           //3
            "Submissive",       //4
            "Master",           //5
            "Mistress",         //6
            "Slave",            //7
            "Top",              //8
            "Bottom",           //9
            "Sadist",           //10
            "Masochist",        //11
            "Sadomasochist",    //12
            "Kinkster",         //13
            "Fetishist",        //14
            "Hedonist",         //15
            "Swinger",          //16
            "Voyeur",           //17
            "Princess",         //18
            "Slut",             //19
            "Doll",             //20
            "Sissy",            //21
            "Rigger",           //22
            "LeatherMan",       //23
            "LeatherWoman",     //24
            "Bootblack",        //25
            "Primal",           //26
            "Cuckold",          //27
            "Cuckqueen",        //28
            "Ageplayer",        //29
            "Daddy",            //30
            "Mommby",           //31
            "Brat",             //32
            "Baby",             //33
            "Pet",              //34
            "Kitten",           //35
            "Pony",             //36
            "Vanilla",          //37
            "Undecided" };      //38

        // Parallel to ACTIONTYPESHORTS: both arrays must keep the same length and order, with
        // index 0 meaning no type.
        ACTIONTYPES = new string[]{
            "Keine",
            "x",
            "Sekunden",
            "Minuten",
            "Stunden",
            "Tage" };

        // Index 3, for example, pairs "Minuten" with "m". Entry 0 is an empty string, so "no type"
        // has no short text.
        ACTIONTYPESHORTS = new string[]{
            "",
            "x",
            "s",
            "m",
            "h",
            "d" };

        CREATE_REQUEST = new WORD("Erstellen?");
        ADD_ONE = new WORD("Bitte hinzufügen");
        // The trailing space is part of the stored label.
        SORT_METHOD = new WORD("Methode: ");

        MAX_IMAGE_RESOLUTION = new WORD("Maximale Bildauflösung");

        JUST_REMOVE = new WORD("Nur entfernen");
        LOAD_MORE = new WORD("Mehr laden...");

        LATEST = new WORD("Neueste");
        MOST_POPULAR = new WORD("Beliebteste");
        MOST_VIEWED = new WORD("Meistgesehene");
        MOST_DOWNLOADED = new WORD("Meistheruntergeladene");
        FEATURED = new WORD("Relevant");

        NO_RESULTS = new WORD("Keine Ergebnisse");
        LOADING = new WORD("Lade...");
        DOWNLOADED_IMAGE = new WORD("(Downloaded Image)");
        NO_FILTER = new WORD("Kein Filter");
        SEARCH = new WORD("Suchen...");
        FIND = new WORD("Los!");
        COUNT = new WORD("Anzahl/Zeit");
        NEXT = new WORD("Weiter");
        I_AGREE = new WORD("Ich bin einverstanden!");
        FILTER_OPTION = new WORD("Filteroption", "Filteroptionen");

        REQUEST_TIMEOUT = new WORD("Der Server antwortet nicht. Bitte versuche es später erneut.");

        ONLINE_FEEDBACK = new WORD("Online Feedback...");

        TRY_AGAIN = new WORD("Erneut versuchen");

        PRESET_API = new WORD("Preset API");
        API_URL = new WORD("API URL");
        API_TOKEN = new WORD("API Schlüssel");
        INVALID_API_URL = new WORD("Ungültige API-URL!");
        API_CONFIGURED = new WORD("Preset API wurde erfolgreich konfiguriert!");
        API_DISABLED = new WORD("Die Preset API wurde deaktiviert!");
        BAD_SERVER_RESPONSE = new WORD("Ungültige Antwort vom Server");
        TRY_AGAIN_LATER = new WORD("Bitte versuche es später erneut!");

        FEEDBACK_RECEIVED = new WORD("Vielen Dank! Wir haben dein Feedback erhalten!");
        FEEDBACK_RESPONSE = new WORD("Feedback Antwort");
        FEEDBACK_RESPONSE_RECEIVED = new WORD("Du hast eine Antwort auf dein zuvor gesendetes Feedback erhalten.\nBitte beachte, dass wir mit deinem Feedback KEINE persönlichen Informationen erhalten haben.");

        SHOW_ME = new WORD("Anzeigen");
        NOT_NOW = new WORD("Später");

        ERROR_100 = new WORD("Ungültige API Anfrage!");
        ERROR_20 = new WORD("Ungültiger API Schlüssel!");
        ERROR_948 = new WORD("Fehlender API Schlüssel!");
        ERROR_1337 = new WORD("Keine Nachricht!");

        WEB_HELP = new WORD("Online Handbuch");
        DISABLE_TOUR = new WORD("Hilfenachrichten ausschalten");
        NOW_DISABLED_TOUR = new WORD("Die Hilfenachrichten sind nun AUS. Du wirst keine weiteren Popups erhalten!");
        ENABLE_TOUR = new WORD("Hilfenachrichten einschalten");
        // The array is declared with a fixed size of three, so the initializer must list exactly
        // three WORDs or the code does not compile. The other message arrays below take their
        // length from their initializers.
        NOW_ENABLED_TOUR = new WORD[3] {
            new WORD("Die Hilfenachrichten sind nun AN. Wir zeigen dir nützliche Infos!"),
            new WORD("Wir werden allerdings keine Popups anzeigen, die du bereits gesehen hast."),
            new WORD("Du kannst die Hilfe aber mit dem Button unter diesem neustarten.")
        };
        RESTART_TOUR = new WORD("Hilfenachrichten neustarten");
        NOW_RESTART = new WORD("Alle Hilfenachrichten wurden als ungelesen markiert!");

        LIKE_THE_APP = new WORD("Gefällt dir die App?");
        RATE_THE_APP = new WORD("Wie wärs dann mit einer Bewertung?");
        LEAVE_FEEDBACK = new WORD("Wie wärs dann mit Feedback?");
        DISMISS = new WORD("Ausblenden");
        RATE = new WORD("Bewerten");

        EMAIL = new WORD("EMail (Optional)...");
        FEEDBACK_MESSAGE = new WORD("Feedback Nachricht...");

        // Each tour array holds its messages in reading order as single-form WORDs, and adding or
        // removing an entry needs no size change.
        TOUR_WELCOME = new WORD[] {
            new WORD("Willkommen im SlapLab!\nDiese Hilfenachrichten werden dich durch die App begleiten.\n[Drücke auf die Popup um sie auszublenden]"),
            new WORD("Solltest du keine Hilfe wünschen, kannst du diese Popups in den Einstellungen ausschalten"),
            new WORD("Für mehr Informationen kannst du einen Blick in unser Online-Handbuch werfen. Diese ist ebenfalls in den Einstellungen verlinkt.")
        };
        TOUR_PROFILES = new WORD[] {
            new WORD("Hier kannst du Profile erstellen. Klicke einfach auf das + Symbol um eines zu erstellen."),
            new WORD("Jedes Profil gehört gewöhnlicherweise einer Person und kann getrennte Karma und Limits enthalten."),
            new WORD("Wenn du ein Profil erstellt hast, kannst du auf das Profil drücken und halten, um mehr Optionen zu erhalten. Dies funktioniert auf den meisten Buttons!"),
            new WORD("Ebenso kannst du auf das Bild drücken, um eine zoombare Großansicht zu erhalten. Das klappt ebenfalls bei allen Bildern!")
        };
        TOUR_SELECT_LOCATION = new WORD[] {
            new WORD("Hier startest du deine Session. Du brauchst allerdings mindestens einen Ort, um diese hier auswählen zu können."),
            new WORD("Der Ort nutzt die verlinkten Spielzeuge und Stellungen, um dir intelligent nur die Elemente anzuzeigen, die du auch zur Verfügung hast."),
            new WORD("Du kannst alle Elemente auch ohne Verknüpfungen erstellen, aber dann werden alle Elemente schlichtweg immer angezeigt.")
        };
        TOUR_LIMITS = new WORD[] {
            new WORD("Du kanst pro Profil Limits vergeben. Dies sind Aktionen, bei denen dein Sub sich unwohl fühlt."),
            new WORD("Natürlich müssen hierfür erstmalig Aktionen in der Inhaltssektion erstellt werden."),
            new WORD("Soft Limits sind rein Informativ. Hard Limits werden allerdings automatisch für dieses Profil ausgeschlossen.")
        };
        TOUR_KARMA = new WORD[] {
            new WORD("Dies ist der Karma-Graph für dieses Profil. Er zeigt an, wie gut oder böse dein Sub über die Zeit war."),
            new WORD("Karma wird automatisch abgezogen, wenn dein/deine Sub gegen Regeln verstößt oder kann hier auch direkt bearbeitet werden."),
            new WORD("Karma ändert sich ebenfalls, wenn du in der Session Karma gegen Belohnungen oder Bestrafungen eintauschst.")
        };
        TOUR_PROFILE_REGULATION = new WORD[] {
            new WORD("Dies ist dein schwarzes Buch. Wähle von deinen Vorschriften, welche für dieses Profil gelten sollen."),
            new WORD("Danach kannst du markieren, wenn eine Vorschrift gebrochen wird. Diese wird mit Notiz und Zeit gespeichert."),
            new WORD("Um Vorschriften zu löschen oder ihren Verlauf zu sehen, klicke und halte die jeweilige Vorschrift gedrückt.")
        };
        TOUR_CONTENT = new WORD[] {
            new WORD("Hier kannst du dein SlapLab personalisieren. Erstelle deine eigenen Spielzeuge, Stellungen und Aktionen")
        };
        TOUR_IMAGES = new WORD[] {
            new WORD("Diese Seite zeigt alle deine Bilder. Du kannst jedem Bild einen Namen geben oder auch ganze Bilder ersetzen."),
            new WORD("Merke, dass es hier keinen + Button gibt, da alle Bilder direkt in den jeweligen Dialogen der anderen Inhalte importiert werden.")
        };
        TOUR_CATEGORIES = new WORD[] {
            new WORD("Kategorien können genutzt werden, um Elemente zu gruppieren und damit für ein leichteres auffinden zu sorgen."),
            new WORD("Außerdem können Gruppen an einem Stück selektiert werden, was es einfacher macht, z.b. alle Seile auszuwählen."),
            new WORD("Aber das ist noch nicht alles. Kategorien können für komplexe Logiken genutzt werden. Für weitere Infos hierzu schau bitte in das Online-Handbuch.")
        };
        TOUR_REGULATIONS = new WORD[] {
            new WORD("Dieses Feature macht die App zu deinem eigenen PIN geschützen schwarzen Buch!"),
            new WORD("Vorschriften sind permanente Regeln die auch außerhalb einer Session Geltung haben."),
            new WORD("Vorschriften können in den Profilen zugewiesen werden so dass es mehrere Profile mit unterschiedlichen Vorschriften geben kann."),
            new WORD("In dem jeweiligen Profil kann eine Vorschrift als gebrochen markiert werden und zieht damit Karma vom Profil ab.")
        };
        TOUR_RULES = new WORD[] {
            new WORD("Regeln sind Elemente, die in der Session neben anderen Aktionen aktiv sind."),
            new WORD("Regeln sind ähnlich wie Aktionen, bis auf die Tatsache, dass sie gebrochen werden können."),
            new WORD("Ein Beispiel: Still sien für 10 Minuten als Regel, während einer Aktion.")
        };
        TOUR_LOCATIONS = new WORD[] {
            new WORD("Orte sind die Basis für jede Session. Du wählst einen Ort wann immer du eine Session startest."),
            new WORD("Anhand des Ortes weiß die App, welche verlinkten Spielzeuge und Stellungen aktuell zur Verfügung stehen."),
            new WORD("Dafür musst du angeben, welche Spielzeuge du an welchen Orten zur Verfügung hast.")
        };
        TOUR_TOYS = new WORD[] {
            new WORD("Spielzeuge sind alle Gegenstände, die du in der Session nutzen möchtest."),
            new WORD("Dazu zählen: Seil, Fesseln und was dir sonst noch so einfällt!")
        };
        TOUR_POSITIONS = new WORD[] {
            new WORD("Stellungen geben die Stellungen an. Diese können gewöhnliche Stellungen, aber auch Fesselungen sein."),
            new WORD("Falls es benötigte Spielzeuge (Z.b. Seil, Ketten, etc.) gibt, können diese hier ausgewählt werden."),
            new WORD("In der Session werden dann lediglich Stellungen angezeigt, für welche die nötigen Spielzeuge vorhanden sind.")
        };
        TOUR_ACTIONS = new WORD[] {
            new WORD("Aktionen sind alle Dinge, die du mit deiner/deinem Sub anstellen willst. Aktionen haben Karma und einen Typ."),
            new WORD("Wählst du eine Zeit aus, zeigt die Session nachher einen Countdown an. (Z.b. Still sein für 10 Minuten)"),
            new WORD("Wählst du 'Mal', zeigt die Session einen Counter der sich bei jeden Klick verringert. (Z.b. 10x irgendwas tun)"),
            new WORD("Außerdem gibt es die Option Keins. Dabei wird von einer einmaligen Aktion ausgegangen (Z.b. Augenbinde anlegen)"),
            new WORD("Aktionen mit negativen Karma sind normalerweise Bestrafungen. Aktionen mit positivem Karma Belohnungen.")
        };
        TOUR_API = new WORD[] {
            new WORD("Dies ist unsere Vorlagen API. Sie erlaubt das Durchsuchen und Herunterladen von fertigen Spielzeugen, Stellungen, Aktionen, etc. in SlapLab!"),
            new WORD("Wenn dich interessiert wie das funktioniert und wieso wir diese Lösung gewählt haben statt die App bereits vorher mit Inhalt zu füllen, schau bitte in das FAQ auf unserer Homepage!"),
            new WORD("Du findest einen Link zu den FAQ unter dem API Button")
        };
    }

    /// <summary>
    /// Builds one plain string with TYPE between literal quotes after the prefix. The result is
    /// therefore a single-form WORD, with the same text for singular and plural.
    /// </summary>
    public override WORD SERVER_RESPONDED(WORD TYPE){
        return new WORD("Server Antwortete: \"" + TYPE + "\"");
    }

    /// <summary>
    /// TYPE defaults to null, and null returns the bare verb with an ellipsis. Otherwise the noun
    /// comes first: CONFIGURE(PRESET_API) gives "Preset API konfigurieren".
    /// </summary>
    public override WORD CONFIGURE(WORD TYPE = null) {
        // The null check must come before composing, because the composing constructors read TYPE
        // through its string conversion and S, and both dereference it.
        if (TYPE != null)
            return new WORD(TYPE," konfigurieren");
        else
            return new WORD("Konfigurieren...");
    }

    /// <summary>
    /// Takes the PRESET_API label through Engine.GetInstance().Translate() rather than from this
    /// object's own field. It joins three sentences with \r\n into one single-form WORD.
    /// </summary>
    public override WORD UPLOAD_CONFIRMATION(){
        return new WORD (
            "Dieser Eintrag wird auf deine konfigurierte " + Engine.GetInstance().Translate().PRESET_API + " hochgeladen.\r\n" +
            "Wir werden deinen Upload überprüfen und das Bild (falls du es mit hochlädst) verfälschen, da Google keine eindeutig pornografischen Inhalte erlaubt.\r\n"+
            "Lediglich die Daten aus dem zuvor gezeigten Popup-Fenster werden gesendet. Wir erhalten KEINE persönlichen Informationen!"
        );
    }

    /// <summary>
    /// Prefix forms keep both numbers: INCLUDE(TOY) gives the singular "Mit Spielzeug" and the
    /// plural "Mit Spielzeuge".
    /// </summary>
    public override WORD INCLUDE(WORD TYPE) {
        return new WORD("Mit ",TYPE);
    }

    /// <summary>
    /// Same shape as INCLUDE, with the prefix "Ohne ".
    /// </summary>
    public override WORD EXCLUDE(WORD TYPE) {
        return new WORD("Ohne ",TYPE);
    }

    /// <summary>
    /// The noun comes first, then the fixed suffix; HAS_BEEN_SHARED(IMAGE) gives "Bild wurde
    /// geteilt" as its singular.
    /// </summary>
    public override WORD HAS_BEEN_SHARED(WORD TYPE){
        return new WORD(TYPE," wurde geteilt");
    }

    /// <summary>
    /// With TYPE, the noun sits between "Auf " and " teilen"; null, the default, returns the bare
    /// verb with an ellipsis.
    /// </summary>
    public override WORD SHARE_TO(WORD TYPE=null)
    {
        if (TYPE != null)
            return new WORD("Auf ",TYPE," teilen");
        else
            return new WORD("Teilen...");
    }

    /// <summary>
    /// ADD(TOY) gives "Spielzeug hinzufügen" in the singular and "Spielzeuge hinzufügen" in the
    /// plural.
    /// </summary>
    public override WORD ADD(WORD TYPE) {
        return new WORD(TYPE," hinzufügen");
    }

    /// <summary>
    /// Only feminine nouns take "Keine"; masculine, neuter and any other gender fall to "Kein". For
    /// example, NO_(ACTION) gives "Keine Aktion" and NO_(TOY) gives "Kein Spielzeug". TYPE must not
    /// be null because its Gender is read first. Words made by L, U or UC are neuter, so they
    /// always get "Kein".
    /// </summary>
    public override WORD NO_(WORD TYPE) {
        if (TYPE.Gender == GEN.F)
            return new WORD("Keine ",TYPE);
        else
            return new WORD("Kein ",TYPE);
    }

    /// <summary>
    /// A null TYPE, the default, returns the bare verb; otherwise the noun precedes "
    /// herunterladen".
    /// </summary>
    public override WORD DOWNLOAD(WORD TYPE=null)
    {
        if (TYPE != null)
            return new WORD(TYPE," herunterladen");
        else
            return new WORD("Herunterladen");
    }

    /// <summary>
    /// ADDED(IMAGE) gives "Bild wurde hinzugefügt" as its singular.
    /// </summary>
    public override WORD ADDED(WORD TYPE) {
        return new WORD(TYPE," wurde hinzugefügt");
    }

    /// <summary>
    /// -1 is the default and means "no count", which returns the general text. Any other value,
    /// including 0 or other negatives, is printed as an ordinal: times = 3 gives "zum 3. Mal".
    /// </summary>
    public override WORD LICENSE_FAIL(int times = -1){
        if (times == -1)
            return new WORD("Lizenzaktivierung fehlgeschlagen. Geschieht das 5 mal in Folge, sperrt sich die App aus Sicherheitsgründen selbst...");
        else
            return new WORD("Lizenzaktivierung zum "+times+ ". Mal fehlgeschlagen. Geschieht das 5 mal in Folge, sperrt sich die App aus Sicherheitsgründen selbst...");
    }

    /// <summary>
    /// The verb follows the noun: CREATE(PROFILE) gives "Profil erstellen".
    /// </summary>
    public override WORD CREATE(WORD TYPE)
    {
        return new WORD(TYPE," erstellen");
    }

    /// <summary>
    /// Switches on TYPE.Gender to pick the adjective ending. GEN.M gives "Neuer Ort", GEN.F gives
    /// "Neue Aktion", and the default branch, which covers neuter and any other value, gives "Neues
    /// Profil". The adjective chosen from the gender is used in both number forms.
    /// </summary>
    public override WORD NEW(WORD TYPE)
    {
        switch (TYPE.Gender)
        {
            case GEN.M:
                return new WORD("Neuer ",TYPE);
            case GEN.F:
                return new WORD("Neue ", TYPE);
            default:
                return new WORD("Neues ", TYPE);
        }
    }

    /// <summary>
    /// Unlike NO_, no gender check is made here. The noun sits between the fixed "Kein " and "
    /// gewählt".
    /// </summary>
    public override WORD NOTHING_CHOSEN(WORD TYPE)
    {
        return new WORD("Kein ", TYPE, " gewählt");
    }

    /// <summary>
    /// A null TYPE, the default, returns "Bearbeiten"; otherwise EDIT(IMAGE) gives "Bild
    /// bearbeiten".
    /// </summary>
    public override WORD EDIT(WORD TYPE=null)
    {
        if (TYPE == null)
            return new WORD("Bearbeiten");
        else
            return new WORD(TYPE," bearbeiten");
    }

    /// <summary>
    /// MODIFY and CHANGE return the same text for the same argument.
    /// </summary>
    public override WORD MODIFY(WORD TYPE)
    {
        return new WORD(TYPE," ändern");
    }

    public override WORD CHANGE(WORD TYPE)
    {
        return new WORD(TYPE," ändern");
    }

    /// <summary>
    /// The empty leading WORD adds no text, and the suffix is a two-form WORD so the verb agrees in
    /// number. CHANGED(LOCATION) gives the singular "Ort wurde geändert" and the plural "Orte
    /// wurden geändert".
    /// </summary>
    public override WORD CHANGED(WORD TYPE)
    {
        return new WORD(new WORD(), TYPE, new WORD(" wurde geändert", " wurden geändert"));
    }

    public override WORD CLEAR(WORD TYPE)
    {
        return new WORD(TYPE, " leeren");
    }

    /// <summary>
    /// Same pattern as CHANGED: CLEARED(IMAGE) gives "Bild wurde geleert" and, in the plural,
    /// "Bilder wurden geleert".
    /// </summary>
    public override WORD CLEARED(WORD TYPE)
    {
        return new WORD(new WORD(), TYPE, new WORD(" wurde geleert", " wurden geleert"));
    }

    /// <summary>
    /// The leading WORD holds both article forms. Its singular depends on the gender, while its
    /// plural is "keine" in every branch. EMPTY(LOCATION) gives "Du hast noch keinen Ort erstellt"
    /// and, in the plural, "Du hast noch keine Orte erstellt". The default branch covers neuter, as
    /// in "kein Profil".
    /// </summary>
    public override WORD EMPTY(WORD TYPE)
    {
        switch (TYPE.Gender)
        {
            case GEN.M:
                return new WORD(new WORD("Du hast noch keinen ", "Du hast noch keine "), TYPE, " erstellt");
            case GEN.F:
                return new WORD(new WORD("Du hast noch keine ", "Du hast noch keine "), TYPE, " erstellt");
            default:
                return new WORD(new WORD("Du hast noch kein ", "Du hast noch keine "), TYPE, " erstellt");
        }
    }

    public override WORD REPLACE(WORD TYPE)
    {
        return new WORD(TYPE," ersetzen");
    }

    public override WORD CHOOSE(WORD TYPE)
    {
        return new WORD(TYPE," wählen");
    }

    /// <summary>
    /// The verb is split around the noun: RESET(KARMA) gives "Setze Karma zurück".
    /// </summary>
    public override WORD RESET(WORD TYPE)
    {
        return new WORD("Setze ",TYPE," zurück");
    }

    /// <summary>
    /// FAILED and SUCCEDED append a noun rather than a verb: FAILED(DATABASE) gives "Datenbank
    /// Fehler".
    /// </summary>
    public override WORD FAILED(WORD TYPE)
    {
        return new WORD(TYPE," Fehler");
    }

    public override WORD SUCCEDED(WORD TYPE)
    {
        return new WORD(TYPE," Erfolg");
    }

    /// <summary>
    /// Lowercases both forms of TYPE through L before adding the prefix.
    /// </summary>
    public override WORD NUMBER_OF(WORD TYPE)
    {
        return new WORD("Anzahl ", TYPE.L);
    }

    /// <summary>
    /// TOO_SHORT(PIN) gives "PIN ist zu kurz!".
    /// </summary>
    public override WORD TOO_SHORT(WORD TYPE)
    {
        return new WORD(TYPE," ist zu kurz!");
    }

    /// <summary>
    /// name is added in quotes as plain text, so only the noun differs between the number forms.
    /// LOCATION with the name Keller gives the singular Ort "Keller" existiert bereits!
    /// </summary>
    public override WORD EXISTS_ALREADY(WORD TYPE, string name)
    {
        return new WORD(TYPE, " \""+name+"\" ", "existiert bereits!");
    }

    /// <summary>
    /// These properties build a new WORD on each read, so they always reflect the current fields.
    /// REGULATION.S is the plural string, so the singular reads "Vorschriftenverlauf" and the
    /// plural "Vorschriftenverläufe".
    /// </summary>
    public override WORD REGULATION_HISTORY
    {
        get
        {
            return new WORD(REGULATION.S,new WORD(""),HISTORY.L);
        }
    }
    /// <summary>
    /// Both nouns are lowercased through L, so the singular reads "regel an diesem ort".
    /// </summary>
    public override WORD RULE_AT_LOCATION
    {
        get
        {
            return new WORD(RULE.L, new WORD(" an diesem "), LOCATION.L);
        }
    }

    /// <summary>
    /// Uses TYPE's plural string and PLEASE_BUY's singular. PROFILE with actual 3 and limit 3 gives
    /// text starting "Du hast das Limit für Profile erreicht (3/3)." followed by PLEASE_BUY.
    /// </summary>
    public override WORD YOU_HAVE_REACHED_LIMIT(WORD TYPE, int actual, int limit)
    {
        return new WORD("Du hast das Limit für " + TYPE.S + " erreicht (" + actual + "/" + limit + "). " + (string)PLEASE_BUY);
    }

    public override WORD START(WORD TYPE)
    {
        return new WORD("Starte " , TYPE);
    }

    /// <summary>
    /// Lowercases TYPE through L before adding the prefix.
    /// </summary>
    public override WORD START_NEW(WORD TYPE)
    {
        return new WORD("Start neue " , TYPE.L);
    }

    /// <summary>
    /// The noun sits between "Mit " and " fortfahren", as in "Mit Session fortfahren".
    /// </summary>
    public override WORD CONTINUE(WORD TYPE)
    {
        return new WORD("Mit " , TYPE , " fortfahren");
    }

    /// <summary>
    /// The result ends in a question mark and reads as a confirmation question, such as "Session
    /// beenden?".
    /// </summary>
    public override WORD END(WORD TYPE)
    {
        return new WORD(TYPE , " beenden?");
    }

    public override WORD REMOVE_FROM(WORD TYPE)
    {
        return new WORD("Aus " , TYPE , " entfernen");
    }

    /// <summary>
    /// The parts are joined without a space: the singular is "Sessionverlauf" and the plural is
    /// "Sessionsverläufe".
    /// </summary>
    public override WORD SESSION_HISTORY
    {
        get
        {
            return new WORD(SESSION,HISTORY.L);
        }
    }

    /// <summary>
    /// Rebuilt on each read, with SESSION's singular and plural filling the middle.
    /// </summary>
    public override WORD THIS_WILL_RESET_SESSION
    {
        get
        {
            return new WORD("Das setzt die ", SESSION," zurück. Tab the back button again to leave.");
        }
    }

    /// <summary>
    /// Uses HISTORY's forms unchanged, so the singular reads "In Verlauf speichern".
    /// </summary>
    public override WORD EXITSAVE
    {
        get
        {
            return new WORD("In ",HISTORY," speichern");
        }
    }

    public override WORD GOTO(WORD TYPE)
    {
        return new WORD("Wechsle zu " , TYPE);
    }

    /// <summary>
    /// A non-null TYPE returns early, so the last line is reached only for null; otherwise the noun
    /// follows the fixed prefix.
    /// </summary>
    public override WORD DEVELOPER_MODE(WORD TYPE=null) {
        if (TYPE != null)
            return new WORD ("Entwicklermodus ",TYPE);
        return new WORD ("Entwicklermodus");
    }

    /// <summary>
    /// Same early-return shape as DEVELOPER_MODE, with the noun placed before " deaktivieren".
    /// </summary>
    public override WORD DISABLE(WORD TYPE = null) {
        if (TYPE != null)
            return new WORD (TYPE, " deaktivieren");
        return new WORD ("Deaktivieren");
    }

    /// <summary>
    /// A null TYPE, the default, returns "Senden..."; otherwise the noun follows "Sende ".
    /// </summary>
    public override WORD SEND(WORD TYPE = null) {
        if (TYPE != null)
            return new WORD ("Sende ", TYPE);
        else
            return new WORD ("Senden...");
    }
}
