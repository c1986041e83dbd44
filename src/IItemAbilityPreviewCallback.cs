/*
 * Receives notice that an item ability preview has finished, along with that preview.
 */
using UnityEngine;

public interface IItemAbilityPreviewCallback {
    void OnItemPreviewFinish(IItemAbilityPreview item);
}
