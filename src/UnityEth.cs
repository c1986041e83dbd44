// The namespace some files import (using UnityEth;). What they call from it (the GameObject
// helpers in GameObjectExtensions, AnimatePopUp, ...) is in the global namespace, as the files that
// do not import it call the same.
namespace UnityEth
{
}
