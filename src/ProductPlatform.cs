/// <summary>
/// A platform a product is sold on. This is the Android build.
/// </summary>
public enum ProductPlatform
{
    android,
    ios
}
