// This file was auto-generated on 09/29/2020 18:03:59. Do not modify this file - any changes will be lost.

namespace RewiredConsts {
    public static class Action {
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Use Tool Build")]
        public const int Use = 69;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Put Away Cancel")]
        public const int Put_Away = 70;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Crafting Menu")]
        public const int Crafting_Menu = 45;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Shortcuts Menu")]
        public const int Shortcuts_Menu = 99;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="View Map")]
        public const int View_Map = 103;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Third Person View")]
        public const int Third_Person_View = 82;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Pause")]
        public const int Pause = 9;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Cycle Hotbar Left")]
        public const int Cycle_Hotbar_Left = 52;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Cycle Hotbar Right")]
        public const int Cycle_Hotbar_Right = 97;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Cycle Toolbar Up")]
        public const int Cycle_Toolbar_Up = 71;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Cycle Toolbar Down")]
        public const int Cycle_Toolbar_Down = 98;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Hotbar Shortcut 0")]
        public const int Hotbar_0 = 72;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Hotbar Shortcut 1")]
        public const int Hotbar_1 = 73;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Hotbar Shortcut 2")]
        public const int Hotbar_2 = 74;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Hotbar Shortcut 3")]
        public const int Hotbar_3 = 75;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Hotbar Shortcut 4")]
        public const int Hotbar_4 = 76;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Hotbar Shortcut 5")]
        public const int Hotbar_5 = 77;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Hotbar Shortcut 6")]
        public const int Hotbar_6 = 78;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Hotbar Shortcut 7")]
        public const int Hotbar_7 = 79;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Hotbar Shortcut 8")]
        public const int Hotbar_8 = 80;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Hotbar Shortcut 9")]
        public const int Hotbar_9 = 81;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Toggle Perspective")]
        public const int Toggle_Perspective = 106;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Toggle Overlay Mode")]
        public const int Toggle_Overlay_Mode = 112;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Hotbar B 0")]
        public const int Hotbar_B_0 = 115;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Hotbar B 1")]
        public const int Hotbar_B_1 = 116;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Hotbar B 2")]
        public const int Hotbar_B_2 = 117;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Hotbar B 3")]
        public const int Hotbar_B_3 = 118;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Hotbar B 4")]
        public const int Hotbar_B_4 = 119;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Hotbar B 5")]
        public const int Hotbar_B_5 = 120;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Hotbar B 6")]
        public const int Hotbar_B_6 = 121;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Hotbar B 7")]
        public const int Hotbar_B_7 = 122;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Hotbar B 8")]
        public const int Hotbar_B_8 = 123;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Hotbar B 9")]
        public const int Hotbar_B_9 = 124;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Hotbar Edit 1")]
        public const int Hotbar_Edit_1 = 127;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Hotbar Edit 2")]
        public const int Hotbar_Edit_2 = 128;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Hotbar Edit Single")]
        public const int Hotbar_Edit_Single = 129;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Clear Shortcut")]
        public const int Clear_Shortcut = 130;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Lock Toolbar")]
        public const int Lock_Toolbar = 131;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="Exit Hotbar")]
        public const int Exit_Hotbar = 132;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="MouseLeftClick")]
        public const int MouseLeftClick = 137;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Default Actions", friendlyName="MouseRightClick")]
        public const int MouseRightClick = 138;
        /// <summary>
        /// Provides basic horizontal movement.
        /// Movement
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Movement", friendlyName="Move Horizontal")]
        public const int Move_Horizontal = 0;
        /// <summary>
        /// Provides basic vertical movement.
        /// Movement
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Movement", friendlyName="Move Vertical")]
        public const int Move_Vertical = 1;
        /// <summary>
        /// Provides basic horizontal view (look/aim) and should map Mouse X input (Mouse X Delta).
        /// Movement
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Movement", friendlyName="Look Horizontal")]
        public const int Look_Horizontal = 2;
        /// <summary>
        /// Provides basic vertical view (look/aim) and should map Mouse Y input (Mouse Y Delta).
        /// Movement
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Movement", friendlyName="Look Vertical")]
        public const int Look_Vertical = 3;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Movement", friendlyName="Jump")]
        public const int Jump = 4;
        /// <summary>
        /// Make the character run while held.
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Movement", friendlyName="Sprint")]
        public const int Sprint = 16;
        /// <summary>
        /// Fly up.
        /// Movement
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Movement", friendlyName="Strafe Up")]
        public const int Strafe_Up = 110;
        /// <summary>
        /// Fly down.
        /// Movement
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Movement", friendlyName="Strafe Down")]
        public const int Strafe_Down = 111;
        /// <summary>
        /// Inspect/pick up/enter/talk/ride/use, etc.
        /// Interaction
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Interaction", friendlyName="Interact Inspect")]
        public const int Interact = 5;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Interaction", friendlyName="Rotate Clockwise")]
        public const int Rotate_Clockwise = 38;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Interaction", friendlyName="Rotate Counterclockwise")]
        public const int Rotate_Counterclockwise = 42;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Interaction", friendlyName="Toggle Erase")]
        public const int Toggle_Erase = 43;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Interaction", friendlyName="Erase")]
        public const int Erase = 46;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Interaction", friendlyName="Swap Variant")]
        public const int Swap_Variation = 109;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Interaction", friendlyName="Toggle Build Mode")]
        public const int Toggle_Build_Mode = 153;
        /// <summary>
        /// Scroll primary pannels and grids horizontally.
        /// Shared actions for all UI screens
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Shared actions for all UI screens", friendlyName="UI Horizontal Primary")]
        public const int UI_Horizontal_Primary = 61;
        /// <summary>
        /// Scroll primary pannels and grids vertically.
        /// Shared actions for all UI screens
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Shared actions for all UI screens", friendlyName="UI Vertical Primary")]
        public const int UI_Vertical_Primary = 62;
        /// <summary>
        /// Scroll secondary pannels and grids horizontally.
        /// Shared actions for all UI screens
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Shared actions for all UI screens", friendlyName="UI Horizontal Secondary")]
        public const int UI_Horizontal_Secondary = 57;
        /// <summary>
        /// Scroll secondary pannels and grids vertically.
        /// Shared actions for all UI screens
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Shared actions for all UI screens", friendlyName="UI Vertical Secondary")]
        public const int UI_Vertical_Secondary = 58;
        /// <summary>
        /// Accept a menu screen's instructions
        /// Shared actions for all UI screens
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Shared actions for all UI screens", friendlyName="UI Submit")]
        public const int UI_Submit = 59;
        /// <summary>
        /// Cancel or exit a menu screen.
        /// Shared actions for all UI screens
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Shared actions for all UI screens", friendlyName="UI Cancel")]
        public const int UI_Cancel = 60;
        /// <summary>
        /// Page left on a menu screen with multiple pages or toggle entries.
        /// Shared actions for all UI screens
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Shared actions for all UI screens", friendlyName="UIPageLeft")]
        public const int UIPageLeft = 65;
        /// <summary>
        /// Page right on a menu screen with multiple pages or toggle entries.
        /// Shared actions for all UI screens
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Shared actions for all UI screens", friendlyName="UIPageRight")]
        public const int UIPageRight = 66;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Shared actions for all UI screens", friendlyName="UI Shortcut 1")]
        public const int UI_Shortcut_1 = 63;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Shared actions for all UI screens", friendlyName="UI Shortcut 2")]
        public const int UI_Shortcut_2 = 64;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Shared actions for all UI screens", friendlyName="UI Shortcut 3")]
        public const int UI_Shortcut_3 = 67;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Shared actions for all UI screens", friendlyName="Quick Access")]
        public const int Quick_Access = 142;
        /// <summary>
        /// Page backward when multiple pages exist.
        /// Shared actions for all UI screens
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Shared actions for all UI screens", friendlyName="UIPageLeftSecondary")]
        public const int UIPageLeftSecondary = 143;
        /// <summary>
        /// Page forward when multiple pages exist.
        /// Shared actions for all UI screens
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Shared actions for all UI screens", friendlyName="UIPageRightSecondary")]
        public const int UIPageRightSecondary = 144;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Shared actions for all UI screens", friendlyName="UI Toggle Menu")]
        public const int UI_Toggle_Menu = 151;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Menus", friendlyName="Exit Menu")]
        public const int KB_CancelMenu = 134;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Menus", friendlyName="Power Menu")]
        public const int KB_PowerMenu = 135;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Menus", friendlyName="Tech Tree")]
        public const int KB_TechTree = 136;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Menus", friendlyName="Databank Menu")]
        public const int KB_DatabankMenu = 139;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Menus", friendlyName="Log Menu")]
        public const int KB_Log_Menu = 140;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Menus", friendlyName="Journal Menu")]
        public const int KB_Journal_Menu = 141;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Menus", friendlyName="Map")]
        public const int KB_Map = 150;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Crafting-specific actions", friendlyName="Craft")]
        public const int Craft = 83;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Crafting-specific actions", friendlyName="Craft Five Modifier")]
        public const int Craft_Five = 84;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Crafting-specific actions", friendlyName="Craft All Modifier")]
        public const int Craft_All = 85;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Crafting-specific actions", friendlyName="Clear Queue")]
        public const int Clear_Queue = 86;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Crafting-specific actions", friendlyName="Edit Shortcut")]
        public const int Edit_Shotcut = 107;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Crafting-specific actions", friendlyName="Open Hotbar Selection")]
        public const int Open_Hotbar_Selection = 108;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Shared actions for all inventory UI", friendlyName="Take Transfer")]
        public const int Transfer = 87;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Shared actions for all inventory UI", friendlyName="Drop")]
        public const int Drop = 88;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Shared actions for all inventory UI", friendlyName="Transfer Single Modifier")]
        public const int Transfer_Single = 89;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Shared actions for all inventory UI", friendlyName="Transfer Half Modifier")]
        public const int Transfer_Half = 90;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Shared actions for all inventory UI", friendlyName="Transfer All Modifier")]
        public const int Transfer_All = 91;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Shared actions for all inventory UI", friendlyName="Take All Shortcut")]
        public const int Take_All_Shortcut = 92;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Shared actions for all inventory UI", friendlyName="Sort Inventory")]
        public const int Sort_Inventory = 133;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="EchoSketch Map", friendlyName="Rotate View Horizontal")]
        public const int Rotate_Horizontal = 93;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="EchoSketch Map", friendlyName="Rotate View Vertical")]
        public const int Rotate_Vertical = 94;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="EchoSketch Map", friendlyName="Zoom In")]
        public const int Zoom_In = 95;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="EchoSketch Map", friendlyName="Zoom Out")]
        public const int Zoom_Out = 96;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Mole", friendlyName="Open Mole Menu")]
        public const int Open_Mole_Menu = 100;
        /// <summary>
        /// Possibly unused
        /// Mole
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Mole", friendlyName="Apply and Close Mole Menu")]
        public const int Apply_and_Close_Mole_Menu = 101;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Overhead View", friendlyName="Overhead Toggle Vertical Movement")]
        public const int Overhead_Toggle_Vertical_Movement = 105;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Keyboard Hotbar Controls", friendlyName="Cycle Forward")]
        public const int Cycle_Forward = 113;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Keyboard Hotbar Controls", friendlyName="Cycle Backward")]
        public const int Cycle_Backward = 114;
        /// <summary>
        /// Key must be held down in order to scroll through the Top toolbar
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Keyboard Hotbar Controls", friendlyName="Change Top Toolbar")]
        public const int Change_Top_Toolbar = 125;
        /// <summary>
        /// Key must be held down in order to scroll through the Bottom toolbar
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Keyboard Hotbar Controls", friendlyName="Change Bottom Toolbar")]
        public const int Change_Bottom_Toolbar = 126;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Omniseeker", friendlyName="Frequency Select")]
        public const int Frequency_Select = 145;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Omniseeker", friendlyName="Frequency Step")]
        public const int Frequency_Step = 146;
        /// <summary>
        /// Default
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName="Omniseeker", friendlyName="Frequency Pan")]
        public const int Frequency_Pan = 147;
    }
}
