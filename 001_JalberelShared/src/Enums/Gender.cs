/*
 * Two genders; Male is 0 and so is the default value.
 */
namespace Jalberel.Shared.Enums
{
    public enum Gender
    {
        Male = 0,
        Female = 1
    }
}
