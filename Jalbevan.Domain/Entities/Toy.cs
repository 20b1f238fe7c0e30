using Jalbevan.Domain.Enums;

namespace Jalbevan.Domain.Entities;

public class Toy : Ad
{
    public string Brand { get; set; } = string.Empty;
    public ToyCategory ToyCategory { get; set; }
    // Fotos em Base64 (JPEG), guardadas na própria linha do anúncio
    public List<string> Photos { get; set; } = new();
}
