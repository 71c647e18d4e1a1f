/*
 * Two small enums: hyperlink display states and two button colors.
 */
namespace PelsaTor.Presentation
{
    public enum HyperlinkType
    {
        LinkNormal,
        LinkOver,
        BreadcrumbActive,
    }

    public enum TorritixButtonColor
    {
        Gray,
        Blue,
    }
}
