// Stand-in for NGUI's UILabel (NGUI not available here): keeps its text; sizes itself to the text as its overflow method says.
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Overflow
    {
        ShrinkContent,
        ClampContent,
        ResizeFreely,
        ResizeHeight,
    }

    [SerializeField] private string mText = "";
    [SerializeField] private Overflow mOverflow = Overflow.ShrinkContent;
    [SerializeField] private Color mEffectColor = new Color(0f, 0f, 0f, 1f);
    [SerializeField] private int mFontSize = 16;

    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? "";
            ProcessText();
        }
    }

    public Overflow overflowMethod
    {
        get { return mOverflow; }
        set
        {
            mOverflow = value;
            ProcessText();
        }
    }

    public Color effectColor
    {
        get { return mEffectColor; }
        set { mEffectColor = value; }
    }

    public override int width
    {
        get { return mWidth; }
        set
        {
            mWidth = value;
            ProcessText();
        }
    }

    // Sized by the text: a half-width character is fontSize/2 wide, a full-width one fontSize, a line fontSize high; colour marks [rrggbb] [-] take no width.
    private void ProcessText()
    {
        if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;

        string[] lines = Regex.Replace(mText, @"\[([0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-)\]", "").Split('\n');
        int maxWidth = 0;
        int lineCount = 0;
        foreach (string line in lines)
        {
            int lineWidth = 0;
            foreach (char c in line) lineWidth += CharWidth(c);
            maxWidth = System.Math.Max(maxWidth, lineWidth);

            if (mOverflow == Overflow.ResizeHeight && mWidth > 0)
            {
                // wrap character by character
                int rows = 1, x = 0;
                foreach (char c in line)
                {
                    int w = CharWidth(c);
                    if (x > 0 && x + w > mWidth) { rows++; x = 0; }
                    x += w;
                }
                lineCount += rows;
            }
            else lineCount++;
        }

        if (mOverflow == Overflow.ResizeFreely) mWidth = System.Math.Max(maxWidth, 2);
        mHeight = System.Math.Max(lineCount, 1) * mFontSize;
    }

    private int CharWidth(char c)
    {
        return c >= 0x2E80 ? mFontSize : mFontSize / 2;
    }
}
