/*
 * Splits dialogue text into pages that fit a rectangle in a given GUIStyle. formatTextToRect cuts
 * the text at "€newbox" markers and concatenates the pages of every box. The helper splits a box
 * at "€newline", emits an optional character marker and name, then fills pages up to an estimated
 * row count, wrapping long lines at spaces and hyphenating words that do not fit alone.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextFormatter {

    public static List<string> formatTextToRect(Rect fittingRect, GUIStyle style, string text)
    {
        string[] boxes = text.Split(new string[] { "€newbox" }, System.StringSplitOptions.None);
        for(int i = 0; i < boxes.Length; i++)
        {
            // Leading spaces are dropped so text after a marker does not start with blanks.
            boxes[i] = boxes[i].TrimStart(' ');
        }
        List<string> oneDimension = new List<string>();
        for(int i = 0; i < boxes.Length; i++)
        {
            List<string> twoDOne = formatTextToRectHelper(fittingRect, style, boxes[i]);
            foreach(string x in twoDOne)
            {
                oneDimension.Add(x);
            }
        }
        return oneDimension;
    }

    private static List<string> formatTextToRectHelper(Rect fittingRect, GUIStyle style, string text)
    {
        List<string> separatedText = new List<string>();

        string[] lines = text.Split(new string[] { "€newline" }, System.StringSplitOptions.None);
        for (int i = 0; i < lines.Length; i++)
        {
            lines[i] = lines[i].TrimStart(' ');
        }

        if (lines[0].StartsWith("€character"))
        {
            // For "€characterX€Hi", charend is 11, the name is "X" and the line continues as "Hi";
            // marker and name go out as two separate entries ahead of the pages.
            int charend = lines[0].Substring(1).IndexOf("€")+1;
            string character = lines[0].Substring(10, charend - 10);
            separatedText.Add("€character");
            separatedText.Add(character);
            lines[0] = lines[0].Substring(charend + 1);
        }

        if (style == null)
        {
            Debug.Log("STYLE");
        }
        float height = fittingRect.height;
        int rows;
        Vector2 size = style.CalcSize(new GUIContent("a"));
        //estimate the number of rows
        rows = (int)(height / size.y);

        int width = (int)fittingRect.width;
        string row = string.Empty;
        int rowcounter = 0;
        int line = 0;
        while (line < lines.Length)
        {
            if(row.Length > 0)
            {
                row += '\n';
            }
            rowcounter++;
            
            Vector2 s = style.CalcSize(new GUIContent(lines[line]));
            // A line narrower than the rect is taken whole and emptied, which lets the line index
            // advance below.
            if(s.x < width)
            {
                row = row + lines[line];
                lines[line] = string.Empty;
            } else
            {
                string parts = string.Empty;
                // Words move over with their trailing space while the collected text plus the next
                // word still fits; indexofceil makes a line without spaces count as one word.
                while(lines[line].Length > 0 && style.
                    CalcSize(new GUIContent(parts + 
                    lines[line].Substring(0, indexofceil(lines[line].IndexOf(" "), lines[line].Length)))).x < width)
                {
                    parts = parts + lines[line].Substring(0, indexofceil(lines[line].IndexOf(" "), lines[line].Length - 1) + 1);
                    lines[line] = lines[line].Substring(indexofceil(lines[line].IndexOf(" "), lines[line].Length));
                    lines[line] = lines[line].TrimStart(' ');
                }
                if (parts.Length == 0)
                {
                    // When not even the first word fits, characters move one at a time while they
                    // plus a hyphen fit, then the hyphen is appended.
                    while (style.CalcSize(new GUIContent(
                        parts + lines[line][0] + "-")).x < width)
                    {
                        parts = parts + lines[line][0];
                        lines[line] = lines[line].Substring(1);
                    }
                    parts = parts + "-";
                }
                row = row + parts;
            }
            Debug.Log(rowcounter + " / " + rows);
            if (rowcounter >= rows)
            {
                separatedText.Add(row);
                row = string.Empty;
                rowcounter = 0;
            }

            // The index only advances once the line is consumed, so the rest of a wrapped line
            // continues on the next row.
            if (lines[line].Length <= 0)
            {
                line++;
            }
        }

        // Leftover rows form a final, shorter page.
        if (row.Length > 0)
        {
            separatedText.Add(row);
        }

        

        return separatedText;
    }

    private static int indexofceil(int x, int y)
    {
        // Replaces a missing index (-1 from IndexOf) with the fallback y.
        return x < 0 ? y : x;
    }
}
