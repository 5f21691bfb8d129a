/*
 * The layouts of the episodes page; the choice persists in settings.
 */
namespace Anikin.ViewModels.Components;

public enum GridLayoutMode
{
    Full,
    Semi,
    Compact,
}
