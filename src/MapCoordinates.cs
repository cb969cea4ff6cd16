/*
 * Integer grid coordinates with value equality, plus neighbour tests for map movement. Equals and
 * GetHashCode go by x and y, so list searches, Distinct and hash collections treat two instances
 * with the same pair as one tile.
 */
using System.Collections.Generic;

public class MapCoordinates {
	public int x;
	public int y;

	public MapCoordinates(int px, int py) {
		x = px;
		y = py;
	}

	/// <summary>
	/// Linear scan using the value Equals; returns the list's own instance, or null when nothing
	/// matches or the list is empty.
	/// </summary>
	public MapCoordinates SearchCoordinateFromList(List<MapCoordinates> coordinates) {
		foreach (MapCoordinates coor in coordinates) {
			if (coor.Equals (this)) {
				return coor;
			}
		}
		return null;
	}

    public bool IsDiagonalAdjacent( MapCoordinates targetCoordinates )
    {
        if (this.Equals(targetCoordinates))
        {
            return false;
        }
        // True only when both axes differ by exactly one: from (3,3), (4,2) is true but (4,3) is
        // not.
        if (targetCoordinates.x == (this.x - 1) || targetCoordinates.x == (this.x + 1))
        {
            if (targetCoordinates.y == (this.y - 1) || targetCoordinates.y == (this.y + 1))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsAdjacentSide( MapCoordinates targetCoordinates )
    {
        if (this.Equals(targetCoordinates))
        {
            return false;
        }
        // Any tile within one step on both axes counts, diagonals included: from (3,3), both (4,3)
        // and (2,4) are true; the Equals check above excludes the tile itself.
        if ((targetCoordinates.x >= (x - 1))
            && (targetCoordinates.x <= (x + 1)))
        {
            if ((targetCoordinates.y >= (y - 1))
                && (targetCoordinates.y <= (y + 1)))
            {
                return true;
            }
        }
        return false;
    }

    public override bool Equals(object target)
    {
        MapCoordinates coordinates = target as MapCoordinates;
        if (coordinates == null)
        {
            return false;
        }
        return this.x.Equals(coordinates.x) && this.y.Equals(coordinates.y);
    }

    public override int GetHashCode()
    {
        // Equal pairs always hash alike; unequal ones may too, e.g. (1,2) and (2,1) both give 3,
        // which Equals then tells apart.
        return this.x ^ this.y;
    }

    //Skriver ut ett koordinatpar
    public override string ToString()
    {
        return "(" + x + ", " + y + ")";
    }
}
