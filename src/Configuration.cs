/*
 * A Unity component holding app-wide settings edited in the inspector: version data, feature
 * flags, touch timings, view width and item caps for the free version. The API address and token,
 * license data and link addresses are stored as lists of Base64 fragments in reverse order. The
 * matching properties join the fragments from last to first and decode them as UTF-8. Most of
 * these properties cache the result on first read. The first instance to run Start becomes the
 * shared instance returned by GetInstance.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Configuration : MonoBehaviour
{

    /// <summary>
    /// Set by the first Start call and never replaced by later instances; null before that.
    /// </summary>
    private static Configuration instance;

    [Header("App Version")]
    public string bundleVersion;

    public int bundleVersionCode;
    public bool analyticsEnabled;
    public bool proVersion;

    [Header("Debug")]
    public bool developerMode = true;

    [Header("API")]
    public List<string> Internal_API_URL_Base = new List<string> {"uZXQvdjE=", "xhcGxhYi5", "y9hcGkuc2", "aHR0cHM6L"};

    public List<string> Internal_API_Token_Base = new List<string> {"Q2RTQ0MUQ=", "QTNCRkI0Q0", "RGNDYxMUY2", "QzdGOUFCOE"};
    /// <summary>
    /// Lazy caches for the two API properties; null means not decoded yet.
    /// </summary>
    private string internalApiUrl;
    private string internal_API_Token;

    /// <summary>
    /// Uses the same reversed fragment layout, but LicenseKey decodes it again on every read
    /// instead of caching it.
    /// </summary>
    public List<string> licenseKey = new List<string> {
        "FlpZW1WdmlJMXh0eHd4UDRPVmJuemZCSWpEU0JSbG9vOWxMTFMrejc1bThweG5Wa1BOOHRFNTNKNUdyZmpmVGthU1Y2cFN4RDV6dURkT1hnb0YvRDlkSGN1RHdJREFRQUI=",
        "k0aS8xZndEeUdNTmE4UnlmQUh6MHBPMzhqK3IrSVVNaEt3TlMvUlp0eDlnRExrWDNJb1FxemhGTU9DM3RDZXExYnBXZElWS2RPQk53TktxUG9rdDc5WUZlcFZOQlhnaWgzN",
        "xMytURDJ0V0xtQy9qbDZCRUVZTzM0WU01RnBMUnFZWEhlWllTZFh0SHV1VHQxVVk4WTdqL2NqZlhBS1d4eGFKRmRLTWYwUE9BNDJ0TiszU2lzUlJadjFRemM0c0pBYm5ES3",
        "TUlJQklqQU5CZ2txaGtpRzl3MEJBUUVGQUFPQ0FROEFNSUlCQ2dLQ0FRRUFpb1UwWkx4T29taVRraW1QcTNSdWNwQ3FpUnJ0dWRualcwckVhc3dXRmdWTlRSU0ZBSkgxTlg"
    };

    public List<string> licenseSalt = new List<string> {"FmU3kwMUw4UlVxNTZ2Uw==", "NEpVdE9OSDZWQ3A5ZFBTUT", "dtS2ZrOVZESFN4c1RDOGhk", "eVNxQkN1enBlU01OOU5VZF"};

    [Header("URLs")]
    public List<string> proVersionURL_Base = new List<string> {"hYi5wcmVtaXVt", "1uZXQuc2xhcGx", "GV0YWlscz9pZD", "bWFya2V0Oi8vZ"};

    public List<string> privacyURL_Base = new List<string> {"WN5LnBocA==", "5ldC9wcml2Y", "zbGFwbGFiLm", "aHR0cHM6Ly9"};
    public List<string> helpURL_Base = new List<string> {"xwLnBocA==", "Lm5ldC9oZW", "9zbGFwbGFi", "aHR0cHM6Ly"};
    public List<string> faqURL_Base = new List<string> {"cS5waHA=", "ubmV0L2Zh", "NsYXBsYWI", "aHR0cDovL3"};
    public List<string> feedbackURL_Base = new List<string> {"mFjay5waHA=", "5ldC9mZWVkY", "zbGFwbGFiLm", "aHR0cHM6Ly9"};

    /// <summary>
    /// Lazy caches for the link properties. Because the fragment lists are public, editing a list
    /// after its first read does not change the cached value.
    /// </summary>
    private string proVersionURLp;
    private string privacyUrl;
    private string helpUrl;
    private string faqUrl;
    private string feedbackUrl;

    [Header("Master PIN")] public bool masterPinActive = true;

    /// <summary>
    /// Kept as a plain constant, not as Base64 fragments, and returned unchanged by masterPIN.
    /// </summary>
    private const string masterPin = "e47f77ea29e89e4a7378a8720defd4f2e6fd610e";

    [Header("Tab Delays")]
    [Range(1, 10)]
    public int doubleTabDelaySeconds = 1;

    [Range(0.1f, 2)]
    public float longPressDelay = 0.2f;

    [Range(1, 10)]
    public float standardNotifyDuration = 3f;

    [Header("View Settings")]
    [Range(200, 2000)]
    public float defaultPreferedWidth = 1600;

    [Header("Swipe Settings")]
    public float minSwipeDistanceCM = 3f;

    [Header("Free Version Limitations")]
    [Range(1, 100)]
    public int actionLimit = 40;

    [Range(1, 100)]
    public int categoryLimit = 20;

    [Range(1, 100)]
    public int locationLimit = 2;

    [Range(1, 100)]
    public int positionLimit = 20;

    [Range(1, 100)]
    public int profileLimit = 2;

    [Range(1, 100)]
    public int regulationLimit = 15;

    [Range(1, 100)]
    public int ruleLimit = 15;

    [Range(1, 100)]
    public int toolLimit = 20;

    public string Internal_API_URL
    {
        get
        {
            // If the joined fragments are not valid Base64, decoding throws and the cache stays
            // null, so the next read tries again.
            if (internalApiUrl == null)
            {
                internalApiUrl = ConvertFromBase64(Internal_API_URL_Base);
            }

            return internalApiUrl;
        }
    }


    public string Internal_API_Token
    {
        get
        {
            if (internal_API_Token == null)
            {
                internal_API_Token = ConvertFromBase64(Internal_API_Token_Base);
            }

            return internal_API_Token;
        }
    }

    public string LicenseKey
    {
        get
        {
            // Not cached, so each read joins and decodes the fragments again.
            return ConvertFromBase64(licenseKey);
        }
    }

    public string LicenseSalt
    {
        get
        {
            return ConvertFromBase64(licenseSalt);
        }
    }

    public string proVersionURL
    {
        get
        {
            if (proVersionURLp == null)
            {
                proVersionURLp = ConvertFromBase64(proVersionURL_Base);
            }

            return proVersionURLp;
        }
    }

    public string privacyURL
    {
        get
        {
            if (privacyUrl == null)
            {
                privacyUrl = ConvertFromBase64(privacyURL_Base);
            }

            return privacyUrl;
        }
    }

    public string helpURL
    {
        get
        {
            if (helpUrl == null)
            {
                helpUrl = ConvertFromBase64(helpURL_Base);
            }

            return helpUrl;
        }
    }

    public string faqURL
    {
        get
        {
            if (faqUrl == null)
            {
                faqUrl = ConvertFromBase64(faqURL_Base);
            }

            return faqUrl;
        }
    }

    public string feedbackURL
    {
        get
        {
            if (feedbackUrl == null)
            {
                feedbackUrl = ConvertFromBase64(feedbackURL_Base);
            }

            return feedbackUrl;
        }
    }

    public string masterPIN
    {
        get
        {
            return masterPin;
        }
    }

    /// <summary>
    /// Awake runs before Start and overwrites the inspector values, so pro and developer modes
    /// start off and analytics starts on.
    /// </summary>
    public void Awake()
    {
        proVersion = false;
        developerMode = false;
        analyticsEnabled = true;
    }

    private void Start()
    {
        // Unity's bool conversion treats a destroyed object as false, so a new instance can take
        // over after the first one is destroyed.
        if (!instance)
        {
            instance = this;
        }
    }

    /// <summary>
    /// Returns null if no instance has run Start yet, for example when called from another
    /// component's Awake.
    /// </summary>
    public static Configuration GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Joins fragments from the last index to the first, then decodes. For example, {"c","b","a"}
    /// becomes "abc" before decoding.
    /// </summary>
    public static string ConvertFromBase64(List<string> list)
    {
        var value = string.Empty;
        for (var i = list.Count - 1; i >= 0; i--)
        {
            value += list[i];
        }

        var base64decoded = Encoding.UTF8.GetString(System.Convert.FromBase64String(value));
        return base64decoded;
    }

    /// <summary>
    /// Builds the stored form of a string: it encodes the text to Base64 and cuts it into pieces of
    /// Length/parts characters. For example, 24 characters with parts=4 gives four pieces of 6
    /// characters.
    /// </summary>
    private static List<string> ConvertToBase64List(string plain, int parts = 4)
    {
        var base64 = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(plain));
        var result = new List<string>();
        var length = base64.Length / parts;
        var count = 0;
        do
        {
            result.Add(base64.Substring(count, length));
            count += length;
        } while (count < base64.Length);

        // Reversed so the first piece sits last, matching the back-to-front join in
        // ConvertFromBase64.
        result.Reverse();

        // Decodes the list again as a check and logs it as C# initializer text when it matches the
        // input.
        Debug.Log(ConvertFromBase64(result).Equals(plain) ? plain + ": " + ListToString(result) : "FALSE");

        return result;
    }

    private static string ListToString(List<string> list)
    {
        var result = "new List<string> {";
        foreach (string s in list)
        {
            // 18 is the length of the "new List<string> {" prefix, so a comma goes before every
            // item except the first.
            if (result.Length > 18)
            {
                result += ",";
            }

            result += "\"" + s + "\"";
        }

        result += "};";

        return result;
    }
}
