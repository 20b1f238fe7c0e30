/*
 * The toy kinds. Update requests send these member names as text.
 */
namespace Jalbevan.Domain.Enums;

public enum ToyCategory
{
    Educativo,
    Pelucia,
    Boneca,
    Carrinho,
    Jogo,
    Outros
}
