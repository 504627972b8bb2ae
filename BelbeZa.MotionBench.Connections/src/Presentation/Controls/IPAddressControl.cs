/*
 * Declares three internal enums for field actions, direction and selection, and two public ones
 * for style preset and display style.
 */
namespace BelbeZa.MotionBench.Connections.Presentation.Controls
{
   internal enum FieldControlAction
   {
      None,
      Trim,
      Home,
      End,
   }
   internal enum Direction
   {
      Forward,
      Reverse,
   }
   internal enum Selection
   {
      None,
      All
   }

   public enum StylePreset
   {
      MacOsx,
      Firefox,
      IE7,
      Custom
   }
   public enum DisplayStyle
   {
      Arrow,
      Shield
   }

}
