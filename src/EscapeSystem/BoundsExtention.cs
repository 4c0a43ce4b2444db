/*
 * Adds a Bounds test for a 2D point that checks only x and y, ignoring z; points on an edge count
 * as inside.
 */
namespace EscapeSystem {

    using UnityEngine;

    public static class BoundsExtention {
    
        public static bool Point2DContains(this Bounds self, Vector2 point) {
            if(self.max.x >= point.x) {
                if(self.min.x <= point.x) {
                    if(self.max.y >= point.y) {
                        if(self.min.y <= point.y) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    
    }

}
