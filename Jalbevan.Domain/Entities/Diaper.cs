/*
 * Diaper kind of ad: on top of Ad it adds brand, size, model and the owner's exchange preferences.
 */
namespace Jalbevan.Domain.Entities;

public class Diaper : Ad
{
    public string Brand { get; set; } = string.Empty;
    public string Size { get; set; } = string.Empty;
    public string? Model { get; set; }
    public string? DesiredSize { get; set; }
    public bool AcceptsOtherBrands { get; set; }
    public string? AcceptedBrands { get; set; }
    public string? PhotoPackage { get; set; }
}
