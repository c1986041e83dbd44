/// <summary>
/// Declares item preview steps: custom-map check, preview, finish-callback registration and finish.
/// </summary>
public interface IItemAbilityPreview {
    bool UseCustomMapPreview();
    void Preview();
    void SetOnFinishCallback(IItemAbilityPreviewCallback callback);
    void OnFinish();
}
