public enum PC2DAction
{
    Add,
    Remove
}
