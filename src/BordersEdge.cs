/*
 * Lists border edges, diagonals and inner lines as numbers zero through eight.
 */
namespace myGrid
{
     public enum BordersEdge
    {
        xlLineStyleNone = 0,
        xlLeft = 1,
        xlRight = 2,
        xlTop = 3,
        xlBottom = 4,
        xlDiagonalDown = 5,
        xlDiagonalUp = 6,
        xlInsideHorizontal = 7,
        xlInsideVertical = 8
    }
}
