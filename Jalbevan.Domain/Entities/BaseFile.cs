using System.ComponentModel.DataAnnotations;

namespace Jalbevan.Domain.Entities;

public class BaseFile
{
    // Também é a chave do objeto no storage
    [Key]
    public Guid HashName { get; set; }
    public string FriendlyName { get; set; } = string.Empty;
    public string ContentType { get; set; } = string.Empty;
    public bool Active { get; set; }
    public long? UserId { get; set; }
    public string? Description { get; set; }
}
