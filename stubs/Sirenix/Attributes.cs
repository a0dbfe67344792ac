// Stand-in for Sirenix Odin Inspector's attributes (not the real package): inspector layout hints that only keep what they are given.
using System;

namespace Sirenix.OdinInspector
{
    public enum InlineEditorModes
    {
        FullEditor
    }

    public class AssetIconAttribute : Attribute
    {
    }

    public class AssetListAttribute : Attribute
    {
    }

    public class AssetsOnlyAttribute : Attribute
    {
    }

    public class RequiredAttribute : Attribute
    {
    }

    public class EnumToggleButtonsAttribute : Attribute
    {
    }

    public class TableListAttribute : Attribute
    {
    }

    public class DisableIfAttribute : Attribute
    {
        public string Condition;

        public DisableIfAttribute(string condition)
        {
            Condition = condition;
        }
    }

    public class ShowIfAttribute : Attribute
    {
        public string Condition;
        public bool Animate;

        public ShowIfAttribute(string condition, bool animate = true)
        {
            Condition = condition;
            Animate = animate;
        }
    }

    public class GUIColorAttribute : Attribute
    {
        public float R;
        public float G;
        public float B;
        public float A;

        public GUIColorAttribute(float r, float g, float b, float a = 1f)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }
    }

    public class InlineEditorAttribute : Attribute
    {
        public InlineEditorModes EditorMode;

        public InlineEditorAttribute(InlineEditorModes editorMode)
        {
            EditorMode = editorMode;
        }
    }

    public class TabGroupAttribute : Attribute
    {
        public string TabName;

        public TabGroupAttribute(string tab)
        {
            TabName = tab;
        }
    }

    public class TitleGroupAttribute : Attribute
    {
        public string Title;

        public TitleGroupAttribute(string title)
        {
            Title = title;
        }
    }

    public class TableColumnWidthAttribute : Attribute
    {
        public int Width;

        public TableColumnWidthAttribute(int width)
        {
            Width = width;
        }
    }
}
