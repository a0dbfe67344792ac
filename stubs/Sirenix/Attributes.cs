// Stand-in for Sirenix Odin Inspector's attributes (not the real package): inspector layout hints that do nothing.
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
        /// <summary>
        /// Like every constructor in this file, it drops its arguments, whereas Odin's attributes
        /// keep them for the inspector to read.
        /// </summary>
        public DisableIfAttribute(string condition)
        {
        }
    }

    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition, bool animate)
        {
        }
    }

    public class GUIColorAttribute : Attribute
    {
        public GUIColorAttribute(float r, float g, float b, float a)
        {
        }
    }

    public class InlineEditorAttribute : Attribute
    {
        public InlineEditorAttribute(InlineEditorModes editorMode)
        {
        }
    }

    public class TabGroupAttribute : Attribute
    {
        public TabGroupAttribute(string tab)
        {
        }
    }

    public class TitleGroupAttribute : Attribute
    {
        public TitleGroupAttribute(string title)
        {
        }
    }

    public class TableColumnWidthAttribute : Attribute
    {
        public TableColumnWidthAttribute(int width)
        {
        }
    }
}
