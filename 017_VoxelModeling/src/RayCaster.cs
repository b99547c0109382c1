/*
 * CastRay follows a ray through an octree of Voxel nodes whose root cube spans coordinates 1 to 2
 * on each axis, and returns the flags of the leaf where descent stops if they are nonzero, 0 with
 * a face normal in norm if that leaf's flags are zero, or -1 once the ray leaves the root. The
 * distance along the ray to the plane at coordinate c on an axis is c·k − p. The walk keeps the
 * lower corner of the current cell (t_center_*), its edge (step_size), the child index idx and the
 * entry distance tx_bias. Descending pushes the parent onto a stack indexed by scale. Leaving a
 * parent pops straight to the right ancestor by reading the highest differing bit of the float
 * coordinates.
 */
namespace VoxelModeling
{
    /** Пересечения луча с воксельной структурой. Данный метод контролирует пересечение луча с воксельной моделью. 
     * Тест на пересечение сначала выполняется для родительского вокселя. Если луч пересекает данный воксел, 
     * выполняется спуск к соответствующему дочернему вокселю в порядке от ближнего к дальнему; пройденные
     * родительские воксели хранятся в стеке. При достижении листового вокселя грань куба (x, y или z)
     * определяется анализом конечных значений параметров пересечения.
     */
    public class RayCaster
    {
        public static unsafe int CastRay(VoxelModel model, ref Ray r, ref RayCastingData rd, ref Point3DF norm) {
            // The entry distance into the root is the largest of the three distances to the
            // coordinate-2 planes; the code treats these as entry planes, so the ray runs toward
            // smaller coordinates.
            float tx_bias = 2 * r.kx - r.px;
            float ty_bias = 2 * r.ky - r.py;
            float tz_bias = 2 * r.kz - r.pz;
            if (ty_bias > tx_bias) {
                tx_bias = ty_bias;
            }
            if (tz_bias > tx_bias) {
                tx_bias = tz_bias;
            }
            float tx1in = r.kx - r.px;
            float ty1in = r.ky - r.py;
            float tz1in = r.kz - r.pz;
            if (ty1in < tx1in) {
                tx1in = ty1in;
            }
            if (tz1in < tx1in) {
                tx1in = tz1in;
            }
            // There are 23 slots indexed by scale: the root is pushed at 22, a cell one level
            // deeper at 21, and so on; a scale of 23 or more means the ray is outside the root.
            Voxel** stack = stackalloc Voxel*[23];
            Voxel* cur_voxel = model.Root;
            int idx = 0;
            float t_center_x = 1.0f;
            float t_center_y = 1.0f;
            float t_center_z = 1.0f;
            // The step is always 2^(scale−23), so scale 22 pairs with a child edge of 0.5.
            int scale = 22;
            float step_size = 0.5f;
            // If the mid plane at 1.5 on an axis is crossed after entry, the ray starts in the
            // upper half on that axis, so that idx bit is set and the corner moves to 1.5.
            if (1.5f * r.kx - r.px > tx_bias) {
                idx ^= 1;
                t_center_x = 1.5f;
            }
            if (1.5f * r.ky - r.py > tx_bias) {
                idx ^= 2;
                t_center_y = 1.5f;
            }
            if (1.5f * r.kz - r.pz > tx_bias) {
                idx ^= 4;
                t_center_z = 1.5f;
            }
            while (null != cur_voxel) {
                // These are the distances to the planes through the cell's lower corner; their
                // minimum, tx0in, is where the ray leaves the cell.
                float tx0 = t_center_x * r.kx - r.px;
                float ty0 = t_center_y * r.ky - r.py;
                float tz0 = t_center_z * r.kz - r.pz;
                float tx0in = tx0;
                if (ty0 < tx0in) {
                    tx0in = ty0;
                }
                if (tz0 < tx0in) {
                    tx0in = tz0;
                }
                int child_idx;
                // The shift moves bit child_idx of valid_mask into bit 7, because 7 − (idx ^
                // OctantMask) equals idx ^ FlipMask when OctantMask is 7 ^ FlipMask. For example,
                // with FlipMask 0 and idx 3 the shift is 4, which moves bit 3 to bit 7.
                int child_mask = cur_voxel->valid_mask << (idx ^ rd.OctantMask);
                child_idx = idx ^ rd.FlipMask;
                // Descent happens only if the child exists and the ray spends a nonempty span in
                // it, that is, entry ≤ exit.
                if ((child_mask & 128) != 0 && tx_bias <= tx0in) {
                    if (cur_voxel->childs[child_idx].valid_mask == 0) {
                        cur_voxel = &cur_voxel->childs[child_idx];
                        if (cur_voxel->flags != 0) {
                            norm.X = cur_voxel->nx;
                            norm.Y = cur_voxel->ny;
                            norm.Z = cur_voxel->nz;
                            return cur_voxel->flags;
                        }
                        
                        // For a leaf with zero flags, the entry face is on the axis with the
                        // largest distance to the cell's upper planes; side_hit_in records x (1)
                        // or y (2).
                        int side_hit_in = 1;
                        float side_dist_in = tx_bias = (t_center_x + step_size) * r.kx - r.px;
                        float ty1 = (t_center_y + step_size) * r.ky - r.py;
                        float tz1 = (t_center_z + step_size) * r.kz - r.pz;
                        if (ty1 > tx_bias) {
                            tx_bias = ty1;
                            side_hit_in = 2;
                        }
                        if (tz1 > tx_bias) {
                            // If the z and y entry distances differ by no more than 1e-6, the ray
                            // hit an edge and the view normal is returned; otherwise the normal is
                            // the z axis, with the sign opposite to KZn.
                            ty1 = (float)(tz1 > ty1 ? tz1 - ty1 : ty1 - tz1);
                            if (ty1 > 0.000001f) {
                                norm.X = 0;
                                norm.Y = 0;
                                norm.Z = rd.KZn > 0 ? -1.0f : 1.0f;
                            } else {
                                norm.X = rd.KXn;
                                norm.Y = rd.KYn;
                                norm.Z = rd.KZn;
                            }
                            return 0;
                        } else if ( side_hit_in == 2) {
                            tx_bias = (tz1 > ty1 ? tz1 - ty1 : ty1 - tz1);
                            if (tx_bias > 0.000001f) {
                                norm.X = 0;
                                norm.Z = 0;
                                norm.Y = (rd.KYn > 0) ? -1.0f : 1.0f;
                            } else {
                                norm.X = rd.KXn;
                                norm.Y = rd.KYn;
                                norm.Z = rd.KZn;
                            }
                            return 0;
                        }

                        // в одной из координат грани совпадают - это плоскость интереса.

                        float tx1my1, tx1mz1;
                        // With x as the entry axis, the same edge test is made against both y and
                        // z.
                        tx1my1 = (side_dist_in > ty1) ? side_dist_in - ty1 : ty1- side_dist_in;

                        tx1mz1 = (side_dist_in > tz1) ? side_dist_in - tz1 : tz1 - side_dist_in;

                        if ( tx1my1 > 0.000001f && tx1mz1 > 0.000001f) {
                            norm.Y = 0;
                            norm.Z = 0;
                            norm.X = rd.KXn > 0 ? -1.0f : 1.0f;
                        } else {
                            norm.X = rd.KXn;
                            norm.Y = rd.KYn;
                            norm.Z = rd.KZn;
                        }
                        return 0;
                    }

                    // The parent is pushed at its scale. In the child, the mid plane of each axis
                    // lies at corner + step_size, and every mid plane crossed before the entry
                    // distance puts the ray in the upper half on that axis.
                    stack[scale--] = cur_voxel;
                    
                    cur_voxel = &cur_voxel->childs[child_idx];
                    step_size *= 0.5f;
                    float tx_center = step_size * r.kx + tx0;
                    float ty_center = step_size * r.ky + ty0;
                    float tz_center = step_size * r.kz + tz0;
                    idx = 0;
                    if (tx_center > tx_bias) {
                        idx ^= 1;
                        t_center_x += step_size;
                    }
                    if (ty_center > tx_bias) {
                        idx ^= 2;
                        t_center_y += step_size;
                    }
                    if (tz_center > tx_bias) {
                        idx ^= 4;
                        t_center_z += step_size;
                    }
                } else {
                    // The ray leaves through the axes whose corner-plane distance equals the exit
                    // distance, and the corner moves one step down on each of them.
                    int step_mask = 0;
                    if (tx0 <= tx0in) {
                        step_mask ^= 1;
                        t_center_x -= step_size;
                    }
                    if (ty0 <= tx0in) {
                        step_mask ^= 2;
                        t_center_y -= step_size;
                    }
                    if (tz0 <= tx0in) {
                        step_mask ^= 4;
                        t_center_z -= step_size;
                    }
                    tx_bias = tx0in;
                    idx ^= step_mask;
                    // An idx bit that flips from 0 to 1 means the ray went below the parent's
                    // lower half and left the parent, so the code must pop.
                    if ((idx & step_mask) != 0) {
                        float tx1, ty1, tz1;
                        // This collects, over the stepped axes, the XOR of the bit patterns of the
                        // corner and corner + step; the highest set bit marks the level of the
                        // smallest ancestor that holds both.
                        uint differing_bits = 0;
                        if ((step_mask & 1) != 0) {
                            tx1 = t_center_x + step_size;
                            differing_bits |= (*((uint*)&t_center_x) ^ * ((uint*)&tx1));
                        }
                        if ((step_mask & 2) != 0) {
                            ty1 = t_center_y + step_size;
                            differing_bits |= (*((uint*)&t_center_y) ^ * ((uint*)&ty1));
                        }
                        if ((step_mask & 4) != 0) {
                            tz1 = t_center_z + step_size;
                            differing_bits |= (*((uint*)&t_center_z) ^ * ((uint*)&tz1));
                        }
                        // Converting the XOR to float and reading its exponent gives that bit's
                        // index. Example: corner x drops from 1.5 to 1.25 with step 0.25; the
                        // patterns 0x3FA00000 and 0x3FC00000 XOR to 0x00600000, the highest bit is
                        // 22, so scale is 22 and the root is popped with step 0.5.
                        tz1 = differing_bits;
                        scale = (int)((*((uint*)&tz1)) >> 23) - 127;
                        // When the exponent bits themselves differ, for example corner 0.5 against
                        // 1.0, the ray has left the root.
                        if (scale >= 23) {
                            return -1;
                        }
                        // This builds 2^(scale−23) directly from exponent bits.
                        differing_bits = (uint)(scale - 23 + 127 << 23);
                        step_size = *((float*)&differing_bits);
                        cur_voxel = stack[scale];
                        int bx, by, bz;
                        // Bit scale of each coordinate gives the child index inside the popped
                        // ancestor, and clearing the lower bits rounds the corner down. In the
                        // example, 1.25 has bit 22 clear, so x's idx bit is 0 and the corner
                        // becomes 1.0.
                        bx = *(int*)(&t_center_x) >> scale;
                        by = *(int*)(&t_center_y) >> scale;
                        bz = *(int*)(&t_center_z) >> scale;
                        idx = (bx & 1) | ((by & 1) << 1) | ((bz & 1) << 2);

                        bx <<= scale;
                        by <<= scale;
                        bz <<= scale;
                        t_center_x = *(float*)&bx;
                        t_center_y = *(float*)&by;
                        t_center_z = *(float*)&bz;
                    }
                }
            }

            return -1;
        }
    }
}
