/*
 * Holds a piece of UI text in two number forms plus a grammatical gender, and joins up to three
 * parts into longer phrases. Each composing constructor builds the singular from the parts'
 * singular strings and the plural from their plural strings, and a plain string goes into both.
 * Composed WORDs get the default neuter gender. Converting a WORD to string yields its singular, S
 * yields its plural, and L, U and UC return copies with the case changed.
 */
using System.Linq;
public class WORD
{
    protected string singular = string.Empty;               //String for singular
    protected string plural = string.Empty;                 //String for plural
    protected Language.GEN gender=Language.GEN.N;

    public WORD() { }

    public WORD(string s, string p)
    {
        singular = s;
        plural = p;
    }

    public WORD(string s)
    {
        singular = s;
        plural = s;
    }

    public WORD(string s, string p, Language.GEN g)
    {
        singular = s;
        plural = p;
        gender = g;
    }

    public WORD(string s, Language.GEN g)
    {
        singular = s;
        plural = s;
        gender = g;
    }

    /// <summary>
    /// A null WORD part throws, because both the string conversion and S read its fields.
    /// </summary>
    public WORD(string pre, WORD middle, string post)
    {
        singular = pre + (string)middle + post;
        plural = pre + middle.S + post;
    }

    public WORD(WORD pre, WORD middle, WORD post)
    {
        singular = (string)pre + (string)middle + (string)post;
        plural = (pre).S + (middle).S + post.S;
    }

    public WORD(string pre, WORD middle, WORD post)
    {
        singular = pre + (string)middle + (string)post;
        plural = pre + (middle).S + post.S;
    }

    public WORD(string pre, string middle, WORD post)
    {
        singular = pre + middle + (string)post;
        plural = pre + middle + post.S;
    }

    public WORD(WORD pre, string middle, string post)
    {
        singular = (string)pre + middle + post;
        plural = (pre).S + middle + post;
    }

    public WORD(WORD pre, string middle, WORD post)
    {
        singular = (string)pre + middle + (string)post;
        plural = (pre).S + middle + post.S;
    }

    public WORD(WORD pre, WORD middle, string post)
    {
        singular = (string)pre + (string)middle + post;
        plural = (pre).S + (middle).S + post;
    }

    public WORD(string pre, WORD middle)
    {
        singular = pre + (string)middle;
        plural = pre + middle.S;
    }

    public WORD(WORD pre, WORD middle)
    {
        singular = (string)pre + (string)middle;
        plural = (pre).S + middle.S;
    }

    public WORD(WORD pre, string middle)
    {
        singular = (string)pre + middle;
        plural = (pre).S + middle;
    }

    public Language.GEN Gender
    {
        get
        {
            return gender;
        }
    }

    /// <summary>
    /// Null or empty input gives an empty string. Otherwise only the first character is uppercased,
    /// so "ort" becomes "Ort".
    /// </summary>
    private string FirstCharToUpper(string input)
    {
        if (string.IsNullOrEmpty(input)) return string.Empty;
        char first = input.First();
        return first.ToString().ToUpper() + input.Substring(1);
    }

    public string S
    {
        get
        {
            return plural;
        }
    }

    /// <summary>
    /// The copy is built without a gender, so it is neuter whatever this word's gender was; U and
    /// UC behave the same way.
    /// </summary>
    public WORD L
    {
        get
        {
            return new WORD(singular.ToLower(), plural.ToLower());
        }
    }

    public WORD U
    {
        get
        {
            return new WORD(singular.ToUpper(), plural.ToUpper());
        }
    }

    public WORD UC
    {
        get
        {
            return new WORD(FirstCharToUpper(singular), FirstCharToUpper(plural));
        }
    }

    public static implicit operator Language.GEN(WORD w)
    {
        return w.gender;
    }

    /// <summary>
    /// Casting to string picks the singular, which is why the composing constructors use (string)
    /// for the singular parts.
    /// </summary>
    public static implicit operator string(WORD w)
    {
        return w.singular;
    }
}
