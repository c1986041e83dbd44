// The namespace CaveUpgradeAlertPopupController imports (using App.Utils;). Nothing it calls comes
// from there: IgnoreTimeScalePlay, which other files call without the import, is tk2dSpriteAnimator's.
namespace App.Utils
{
}
