/// <summary>
/// Content API endpoints; the lower-cased name is the URL segment. New must stay first (0), since
/// the list screen selects value 0 of its order dropdown at start.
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
