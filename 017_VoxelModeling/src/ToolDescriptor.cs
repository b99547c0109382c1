using System;
using System.Linq;
using EvvaVo;

namespace VoxelModeling {
    public struct ToolDescriptor {
        public ToolGroupType tool_group;
        public float
            R,  // Tool external radius
            r,  // Edge radius 
            H,  // Tool height
            e,  // Transition edge point radius
            h,  // Transition edge point height
            hMax;   // Maximum height of corner or bell point
        public float
            a_tg,    // Angle a tangens
            a_ctg,   // Angle a cotangens
            a_sin,   // Angle a sine
            a_cos;   // Angle a cosine
        public float
            b_tg,    // Angle b tangens
            b_sin,   // Angle b sine
            b_cos;   // Angle b cosine
        public float
            RH,  // Actual workpiece radius where the tool starts to cut
            H1,  // Height from zero of the tool to contact with sides
            A,   // Side cutting length
            AR,	// Side cutting start X
            AH,	// Side cutting start Z
            Aarc,  // Side cutting arc
            B,   // Bottom cutting length
            BR,	// Bottom cutting X 
            BH,	// Bottom cutting Z
            Barc;	// Bottom cutting arc
        public bool bTangential, bInverseCorner, bInverseCones;

        /// <summary>
        /// Returns false for geometry that cannot form a closed cutting contour; drilling, mill and
        /// grooving need no derived values here.
        /// </summary>
        public bool Prepare(ref ToolCuttingEdge_t tool, ToolGroupType group) {
            tool_group = group;
            // Verify tool descriptor parameters and calculate derived values
            switch (tool_group) {
                case ToolGroupType.Drills:
                    return true;
                case ToolGroupType.Mill:
                    return true;
                case ToolGroupType.Grooving:
                    return true;
                case ToolGroupType.TurningTools:
                    return PrepareTurning(ref tool);
                default:
                    return PrepareMilling(ref tool, group);
            }
        }

        private bool PrepareMilling(ref ToolCuttingEdge_t tool, ToolGroupType group) {
            // Get along radius from center of rotation
            r = group == ToolGroupType.BellMill ? tool.radius1 + tool.wradius1 : 0;
            if (r < 0)
                return false;
            // Get external radius
            R = tool.radius + tool.wradius;
            if (R <= 0)
                return false;
            // Get cutting angle
            double a = 0;
            if (group != ToolGroupType.Engraving) {
                // Angle is limited to [0, 89] degrees so the tangent stays finite.
                if (tool.angle < 0 || tool.angle > 89)
                    return false;
                a = tool.angle * Math.PI / 180.0;
            }
            a_tg = (float)Math.Tan(a);
            a_sin = (float)Math.Sin(a);
            a_cos = (float)Math.Cos(a);
            a_ctg = a > 0 ? (float)(1 / Math.Tan(a)) : 1e6f;
            // Get cone angle
            double b = 0;
            if (group == ToolGroupType.BellMill) {
                if (tool.beta < -89 || tool.beta > 89)
                    return false;
                b = tool.beta * Math.PI / 180.0;
            }
            b_tg = (float)Math.Tan(b);
            b_sin = (float)Math.Sin(b);
            b_cos = (float)Math.Cos(b);
            // Check if contour should be closed
            double ba = Math.PI / 2 + a + b; // Angle
            if (ba <= 0)
                return false;
            // Get tool height
            H = tool.H;
            // Get vertex edge descriptors
            e = tool.e;
            h = tool.h;
            // Zero Last tool contour values
            A = B = 0;

            bInverseCorner = false;
            bTangential = true;

            // Above PI the corner is reflex and the cones point inward.
            bInverseCones = (ba) > Math.PI;

            // calculate tool external height from zero to cutting contact H1
            H1 = R * a_tg;
            if (b == 0) // not a BellMill => H was undefined
                H = H1;
            else
                if (H1 >= H)
                return false;
            // cutting radius due to tool cone inclination
            RH = R + (H - H1) * b_tg;
            if (RH <= 0)
                return false;
            // Set bottom cutting start point
            BR = R;
            BH = H1;

            // Set side cutting start point
            AR = R;
            AH = H1;

            // Engraver uses its full radius as the edge radius and ignores height and transition
            // point.
            if (group == ToolGroupType.Engraving) { // Engraver
                r = R;
                h = e = H = 0;
            }

            if (r > 0) {
                if (e == 0 && h == 0) {
                    // Tangential contour transition
                    bTangential = true;
                    // Half of the angle between the edges; the arc of radius r is tangent to both.
                    ba = (Math.PI / 2 - a - b) / 2;
                    float T = (a == 0 && b == 0) ? 1 : (float)Math.Tan(ba);
                    // Tangent length from the corner to each arc contact point.
                    A = Math.Abs((float)(r * T));
                    if (A == 0) {
                        r = 0;  // Ignore r
                    }
                    else
                        if (A > R / a_cos) { // limited external radius
                            A = R / a_cos;  // limit cutting length
                            r = A / Math.Abs(T); // recalculate r  
                        }
                    // Bottom cut must stay within the bell cone edge length.
                    if (b != 0 && (A > Math.Abs((H - H1) / b_cos)))
                        return false;
                    B = A; // symmetrical cutting edge
                    float OP = r / (float)Math.Cos(ba);
                    // Negative half angle puts the arc center on the other side of the corner.
                    if (ba < 0) {
                        OP = -OP;
                        bInverseCorner = true;
                    }
                    // Find nearest radius transition edge point coordinates for closed contour
                    e = R - OP * (float)Math.Cos(Math.PI / 2 - ba - a);
                    h = H1 + OP * (float)Math.Cos(Math.PI / 2 - ba - b);
                }
                else {
                    // Fillet transition
                    bTangential = false;
                    // Find external cutting contact points for external tangent circle
                    float dR = R - e;
                    float dh = h - H1;
                    float DE = dh * a_sin - dR * a_cos;
                    float sql = dR * dR + dh * dh - r * r;
                    bInverseCorner = (ba < Math.PI) ? sql < 0 : sql > 0;
                    // Discriminant of the line and circle intersection; negative means the arc
                    // misses the edge.
                    float d = DE * DE - sql;
                    if (d < 0)
                        return false;
                    d = (float)Math.Sqrt(d);
                    float maxCut = R / a_cos;
                    float cut = -DE + d;
                    A = -1;
                    // Keeps the nearer non-negative root within the edge length.
                    if (cut >= 0 && cut <= maxCut)
                        A = cut;
                    cut = -DE - d;
                    if (cut >= 0 && cut <= maxCut)
                        if (cut < A || A < 0)
                            A = cut;
                    if (A < 0)
                        return false;
                    DE = dR * b_sin - dh * b_cos;
                    d = DE * DE - sql;
                    if (d < 0)
                        return false;
                    d = (float)Math.Sqrt(d);
                    maxCut = (b != 0) ? (H - H1) / b_cos : 1e6f; // limit bottom cut by tool edge height
                    cut = -DE + d;
                    B = -1;
                    if (cut >= 0 && cut <= maxCut)
                        B = cut;
                    cut = -DE - d;
                    if (cut >= 0 && cut <= maxCut)
                        if (cut < B || B < 0)
                            B = cut;
                    if (B < 0)
                        return false;
                }
                // Cylindrical tool height ends where the bottom arc contact lies.
                if (b == 0) // it's not BellMill - set H for cylindrical tool
                    H = H1 + B;
                // Calculate the bottom cutting start point
                BR += B * b_sin;
                BH += B * b_cos;
                // Calculate the side cutting start point
                AR -= A * a_cos;
                AH -= A * a_sin;
                // Find side and bottom cutting start angles
                Aarc = (float)Math.Atan2(AH - h, e - AR);
                Barc = (float)Math.Atan2(BH - h, e - BR);
            }
            // An inverse corner arc can rise to h + r above H.
            hMax = (!bInverseCorner) ? H : ((h + r < H) ? H : h + r);
            return true;
        }

        private bool PrepareTurning(ref ToolCuttingEdge_t tool) {
            // Get along radius from center of rotation
            r = tool.radius1 + tool.wradius1;
            if (r < 0)
                return false;
            // Get external radius
            R = tool.radius + tool.wradius;
            if (R < 0)
                return false;
            // Get vertex edge descriptors
            e = tool.e;
            h = tool.h;
            // Get cutting angle
            if (tool.angle < -89 || tool.angle > 89)
                return false;
            double a = tool.angle * Math.PI / 180.0;
            a_tg = (float)Math.Tan(a);
            a_sin = (float)Math.Sin(a);
            a_cos = (float)Math.Cos(a);
            // Get angle beta
            if (tool.beta < -89 || tool.beta > 89)
                return false;
            double b = tool.beta * Math.PI / 180.0;
            b_tg = (float)Math.Tan(b);
            b_sin = (float)Math.Sin(b);
            b_cos = (float)Math.Cos(b);
            // Check presence of non point contour transition
            if (e != 0 || h != 0) {
                // Check if contour should be closed
                double c = Math.Atan2(h, e); // slope angle
                double ba = Math.PI / 2 - a - c; // Angle
                if (ba <= 0 || ba >= Math.PI)
                    return false;
                ba = Math.PI / 2 + c + b; // Angle
                if (ba <= 0 || ba >= Math.PI)
                    return false;
            }
            else if (b <= a)
                return false;
            return true;
        }
    }
}
