// This file was auto-generated on 09/29/2020 18:03:59. Do not modify this file - any changes will be lost.

namespace RewiredConsts {
    /// <summary>
    /// Category IDs
    /// </summary>
    public static class Category {

        /// <summary>
        /// Default
        /// </summary>
        public const int Default = 0;
        /// <summary>
        /// Contains actions that do an action on a target
        /// </summary>
        public const int Interaction = 10;
        /// <summary>
        /// Contains actions related to general UI navigation and use of Mouse-specific Legacy input (Mouse X Delta).
        /// </summary>
        public const int User_Interface = 3;
        /// <summary>
        /// Contains actions related to crafting items
        /// </summary>
        public const int Crafting = 6;
        /// <summary>
        /// Contains actions related to navigating inventory menus.
        /// </summary>
        public const int Inventory = 7;
        /// <summary>
        /// Contains actions for using the Map view
        /// </summary>
        public const int Sonar_Map = 8;
        /// <summary>
        /// Contains actions for using the Mole Furnace (in T1 Instrumentation Center)
        /// </summary>
        public const int Mole = 9;
        /// <summary>
        /// Contains actions related to using the overhead view option available when driving vehicles and other flying objects
        /// </summary>
        public const int Overhead_View = 11;
        /// <summary>
        /// Contains actions related to the Omniseeker, which is built into the Exosuit in Creative Mode
        /// </summary>
        public const int Omniseeker = 13;
        /// <summary>
        /// Category ids, like action ids, are unique and have gaps (0, 3, 6 to 11, 13, 14). They
        /// are a separate numbering from Action, so the same int can name both a category and an
        /// action.
        /// </summary>
        public const int Menus = 14;
    }
}
