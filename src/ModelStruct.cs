/// <summary>
/// Pairs a model id with a material id as one value type.
/// </summary>
public struct ModelStruct {
    public int modelId;
    public int materialId;
}
