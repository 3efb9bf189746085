using System;

namespace FendaVan.WebControls2 {

    /// <summary>The editor that DFEditControlUtil makes for a field (ExtProperties["WebControlType"]).</summary>
    public enum DFEditControl {
        Default, TextBox, ChoiceBox, DateInput, CheckBox, YesNo, StaticText, DateTimeInput, MemoInput, PercentageInput,
        ReferObject, GridTreeEdit, Auto, RadComboBox, 提示框, SmartCombo, TreeViewComboBox
    }

    [Flags]
    public enum TableLayoutFlags {
        Default = 0, Expand = 1, GridLine = 2, EqualWidth = 4, Border = 8, FirstColumn = 16, UseThead = 32,
        HFix = 64, VFix = 128, DisableRowSpan = 256
    }

    [Flags]
    public enum HLayoutFlags {
        None = 0, PackLeft = 1
    }

    public enum TabPosition {
        Top, Bottom, Left, NoTab
    }

    public enum SumMode {
        None, Sum
    }

    public enum AlignMode {
        Auto, Left, Center, Right
    }

    /// <summary>The time a date typed without one takes; Today keeps the time of day it is typed at.</summary>
    public enum DateInputDefaultTime {
        minValue, maxValue, currentTime, Today = currentTime
    }

    /// <summary>Modifier bits of a hot key, combined with its <see cref="Key"/> into one client key code.</summary>
    [Flags]
    public enum KeyModify {
        None = 0, Shift = 0x10000, Ctrl = 0x20000, Alt = 0x40000
    }

    /// <summary>Key codes as the browser reports them.</summary>
    public enum Key {
        None = 0, PageUp = 33, PageDown = 34
    }

    public enum TextBoxAutoPostBackType {
        None, Enter, Length, ClientCustom
    }
}
