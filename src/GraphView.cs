using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Line graph of a series of values (the karma history), drawn into a texture and shown through
/// an Image. The value range always includes 0, so the zero line is always visible; the part of
/// the line above it is green, the part below it red.
/// </summary>
public class GraphView : View
{
    public UnityEngine.UI.Image imageComponent;

    private const int width = 400;
    private const int height = 200;
    private const int padding = 10;

    private static readonly Color background = new Color(0.16f, 0.16f, 0.16f, 1f);
    private static readonly Color zeroLine = new Color(0.5f, 0.5f, 0.5f, 1f);
    private static readonly Color positiveLine = new Color(0.3f, 0.8f, 0.3f, 1f);
    private static readonly Color negativeLine = new Color(0.85f, 0.27f, 0.27f, 1f);

    private List<float> data = new List<float>();
    private Texture2D texture;

    public GraphView() : base()
    {
        this.prefabPath = "Advanced/Graph";
    }

    /// <summary>
    /// Draws the values from left (first) to right (last). A copy is kept for Redraw.
    /// </summary>
    public GraphView DrawData(List<float> value)
    {
        data = value == null ? new List<float>() : new List<float>(value);
        Draw();
        return this;
    }

    /// <summary>
    /// Draws the data given last to DrawData again.
    /// </summary>
    public GraphView Redraw()
    {
        Draw();
        return this;
    }

    private void Draw()
    {
        if (texture == null)
        {
            texture = new Texture2D(width, height);
        }

        Color32 fill = background;
        Color32[] pixels = new Color32[width * height];
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = fill;
        }
        texture.SetPixels32(pixels);

        float min = 0f;
        float max = 0f;
        foreach (float v in data)
        {
            min = Mathf.Min(min, v);
            max = Mathf.Max(max, v);
        }
        if (max - min < 1f)
        {
            // A flat series (e.g. all zero) gets a range of 1 around it.
            float middle = (max + min) / 2f;
            min = middle - 0.5f;
            max = middle + 0.5f;
        }

        int zeroY = ToY(0f, min, max);
        for (int x = 0; x < width; x++)
        {
            texture.SetPixel(x, zeroY, zeroLine);
        }

        if (data.Count == 1)
        {
            Plot(width / 2, ToY(data[0], min, max), zeroY);
        }
        for (int i = 1; i < data.Count; i++)
        {
            DrawLine(ToX(i - 1), ToY(data[i - 1], min, max), ToX(i), ToY(data[i], min, max), zeroY);
        }

        texture.Apply();
        imageComponent.sprite = Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
        imageComponent.preserveAspect = true;
    }

    private int ToX(int index)
    {
        return padding + Mathf.RoundToInt(index * (width - 1 - 2 * padding) / (float)(data.Count - 1));
    }

    /// <summary>
    /// Row 0 is the bottom of the texture.
    /// </summary>
    private int ToY(float value, float min, float max)
    {
        return padding + Mathf.RoundToInt((value - min) / (max - min) * (height - 1 - 2 * padding));
    }

    /// <summary>
    /// Bresenham line between two pixels.
    /// </summary>
    private void DrawLine(int x0, int y0, int x1, int y1, int zeroY)
    {
        int dx = Mathf.Abs(x1 - x0);
        int dy = -Mathf.Abs(y1 - y0);
        int sx = x0 < x1 ? 1 : -1;
        int sy = y0 < y1 ? 1 : -1;
        int err = dx + dy;
        while (true)
        {
            Plot(x0, y0, zeroY);
            if (x0 == x1 && y0 == y1) break;
            int e2 = 2 * err;
            if (e2 >= dy) { err += dy; x0 += sx; }
            if (e2 <= dx) { err += dx; y0 += sy; }
        }
    }

    /// <summary>
    /// Sets a 2x2 dot, coloured by its side of the zero line.
    /// </summary>
    private void Plot(int x, int y, int zeroY)
    {
        Color color = y >= zeroY ? positiveLine : negativeLine;
        for (int px = x; px <= x + 1; px++)
        {
            for (int py = y; py <= y + 1; py++)
            {
                if (px >= 0 && px < width && py >= 0 && py < height)
                {
                    texture.SetPixel(px, py, color);
                }
            }
        }
    }
}
