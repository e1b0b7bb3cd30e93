/// <summary>
/// Content API endpoints; the lower-cased name is the URL segment.
/// </summary>
public enum Endpoint
{
    New = 0,
    Popular,
    Mostviews,
    Mostdownloads,
    Featured,
    Search,
    Categories,
    Item,
    Import,
    Check,
    Feedback,
    Motd,
    Response,
}
