/*
 * Carves a voxel octree held in a VoxelModel, working in the model's unit-cube coordinates. The
 * shaping methods trim the starting cube to a box or a cylinder, and the step methods remove the
 * volume a milling cutter or turning tool sweeps between two cutting points. Each public step
 * method checks its input, maps positions into unit coordinates, fills a ToolpathDescriptor and
 * picks a location function. That function returns the signed distance from a point to the tool
 * surface, negative inside the tool, plus a surface normal. ProcessVolume or TestCollision then
 * walk the octree from the root and call the function through the descriptor to skip, delete,
 * split or label each brick.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;

using EvvaVo;


namespace VoxelModeling
{
	using ContourElement = CuttingContourElement;
	using ElementType = CuttingContourElementType;
	using SimulationError = CuttingSimulationError;


	/// <summary>
	/// Helper for shaping the voxel model and simulating milling and turning steps.
	/// </summary>
	public class CuttingHelper
	{
		/// <summary>
		/// Zero bytes sized for one block of eight child voxels. ProcessBrick copies this buffer
		/// over freshly allocated unmanaged memory so that every field of the new children starts
		/// at zero before their links are set.
		/// </summary>
		public static readonly unsafe byte[] ZeroFiller = new byte[8 * sizeof(Voxel)];
		/// <summary>
		/// Threshold below which lengths, rotation angles and the golden-section parameter are
		/// treated as zero. It is also the lower bound for approx_err.
		/// </summary>
		const float epsilon = 1e-6f;

		//----------------------------------------------------------------------
		//
		//                TEST FIELD SHAPING METHODS
		//
		//----------------------------------------------------------------------
	
		void CutLayerFromCube(VoxelModel model, int axis, float diff)
		{
			// Removes a slab of thickness diff from the high side of the unit cube along axis. The
			// slab is built from power-of-two layers so each layer uses the coarsest voxels that
			// fit. min_size is the edge of a finest voxel; size tracks the current far face.
			// Example with Scale 3 and diff 0.3: half shrinks from 0.5 to 0.25 (scale 2), and one
			// 4×4 layer centred at 0.875 is deleted. diff drops to 0.05, below 0.125, so the loop
			// ends and that remainder stays.
			float min_size = (float)Math.Pow(0.5, model.Scale);
			float half = 0.5f, size = 1.0f;
			int scale = 1;

			while (diff > min_size)
			{
				// Halves the layer until it fits in the remaining thickness, never going finer
				// than the model's deepest scale. The outer loop runs only while diff exceeds
				// min_size, so the finest layer always fits.
				while (half > diff && scale < model.Scale)
				{
					half *= 0.5f;
					scale++;
				}
				diff -= half;
				size -= half;

				// count is the number of cells per side at this scale, and offs is half a cell
				// edge. The coordinates passed to DeleteVoxel are therefore cell centres: size +
				// offs on the cut axis and a count×count grid on the other two.
				int count = 1 << scale;
				float offs = half * 0.5f;

				if (axis == 0)		// X-axis
				{
					for (int j = 0; j < count; j++)
					{
						for (int k = 0; k < count; k++)
							model.DeleteVoxel(size + offs, offs + half * j, offs + half * k, scale);
					}
				}
				else if (axis == 1)		// Y-axis
				{
					for (int i = 0; i < count; i++)
					{
						for (int k = 0; k < count; k++)
							model.DeleteVoxel(offs + half * i, size + offs, offs + half * k, scale);
					}
				}
				else		// Z-axis
				{
					for (int i = 0; i < count; i++)
					{
						for (int j = 0; j < count; j++)
							model.DeleteVoxel(offs + half * i, offs + half * j, size + offs, scale);
					}
				}
			}
		}

        /// <summary>
        /// Trims the cube to model.Size. Each axis whose size is below MaxSize loses a slab at its
        /// high end of thickness (MaxSize − Size)·SizeFactor in unit coordinates. For example,
        /// SizeFactor 0.01, MaxSize 100 and Size.X 70 remove a 0.3 slab along X.
        /// </summary>
        public void ShapeParallelepiped(VoxelModel model)
		{
            if (model.Size.X < model.MaxSize)
			        CutLayerFromCube(model, 0, ((model.MaxSize - model.Size.X) * model.SizeFactor));
            if (model.Size.Y < model.MaxSize)
                    CutLayerFromCube(model, 1, ((model.MaxSize - model.Size.Y) * model.SizeFactor));
            if (model.Size.Z < model.MaxSize)
                    CutLayerFromCube(model, 2, ((model.MaxSize - model.Size.Z) * model.SizeFactor));
		}
	
		/// <summary>
		/// Turns the trimmed box into a cylinder along axis. Voxels outside base_radius from the
		/// centre line at (base_radius, base_radius) in the two cross axes are deleted column by
		/// column, from coarse scales to fine. The outermost remaining finest voxels then receive
		/// radial normals. The radius comes from Size.Z for the X axis and from Size.X otherwise;
		/// the height is the size along axis.
		/// </summary>
		public unsafe void ShapeCylinder(VoxelModel model, int axis)
		{
			ShapeParallelepiped(model);
            
			float base_radius = ((axis == 0 ? model.Size.Z : model.Size.X) * 0.5f) * model.SizeFactor;
			float height = (axis == 0 ? model.Size.X : axis == 1 ? model.Size.Y : model.Size.Z) * model.SizeFactor;
			float min_size = (float)Math.Pow(0.5, model.Scale);
			
			// A cylinder whose radius is at most two finest voxels is left as a box.
			if (base_radius <= min_size * 2f)
				return;
			
			float[] pos = new float[3];
			float t, dx, dy;
			// a indexes the cylinder axis inside pos and normal, while b and c index the two
			// cross-section axes. This lets one loop body serve all three orientations.
			int a = 0, b = 1, c = 2;
			int scale, count_base;
			float half, size;
			
			if (axis == 0)		// X-axis
			{
				a = 0; b = 1; c = 2;
			}
			else if (axis == 1)		// Y-axis
			{
				a = 1; b = 0; c = 2;
			}
			else	// Z-axis
			{
				a = 2; b = 0; c = 1;
			}
			
			// Picks the starting scale: the largest cell edge not above diff2 =
			// 0.292893·base_radius, capped at model.Scale. With base_radius 0.5 and model.Scale at
			// least 3, diff2 is about 0.146. size then goes 0.5, 0.25, 0.125, and the sweep starts
			// at scale 3.
			float diff2 = 0.292893f * base_radius;
			scale = 1;
			size = 0.5f;
			while (size > diff2 && scale < model.Scale)
			{
				size *= 0.5f;
				scale++;
			}
			int count_height;
			// Each pass works on cells of edge size across the 2·base_radius square of the
			// cross-section. size is then halved for the next scale, until model.Scale has been
			// processed.
			do
			{
				half = size * 0.5f;
				count_base = (int)Math.Ceiling((double)((base_radius * 2f) / size));
				count_height = (int)Math.Ceiling((double)(height / size));
				// A cell is kept when its centre lies within base_radius + 0.707107·size of the
				// axis. t holds that limit squared, so the test needs no square root. For
				// base_radius 0.5 and size 0.125 the limit is about 0.588.
				t = base_radius + 0.707107f * size;
				t *= t;
				pos[a] = half;
				for (int j = 0; j < count_base; j++)
				{
					pos[b] = half + j * size;
					dx = pos[b] - base_radius;
					for (int k = 0; k < count_base; k++)
					{
						pos[c] = half + k * size;
						dy = pos[c] - base_radius;
						if (dx * dx + dy * dy <= t)
							continue;
						// The whole column along axis a is cleared only when deleting its first
						// cell at pos[a] = half returns true. The inner loop overwrites pos[a], so
						// it is reset afterwards for the next cell of the row.
						if (model.DeleteVoxel(pos[0], pos[1], pos[2], scale))
						{
							for (int i = 0; i < count_height; i++)
							{
								pos[a] = half + i * size;
								model.DeleteVoxel(pos[0], pos[1], pos[2], scale);
							}
							pos[a] = half;
						}
					}
				}
				scale++;
				size *= 0.5f;
			}
			while (scale <= model.Scale);

			float[] normal = new float[3];

			// Normal pass at the finest scale; size is now half a finest voxel, the centre offset
			// of each cell. In every row, the first present voxel from each end gets the unit
			// radial vector in the b–c plane, with a zero a-component. The scan runs along c and
			// then along b, and the normal is copied to every cell of the voxel's column.
			size = min_size * 0.5f;
			count_base = (int)Math.Ceiling((double)((base_radius * 2f) / min_size));
			count_height = (int)Math.Ceiling((double)(height / min_size));
			// сечение вдоль b-оси.
			pos[a] = size;
			scale = model.Scale;
			for (int j = 0; j < count_base; j++)
			{
				pos[b] = size + j * min_size;
				for (int k = 0; k < count_base; k++)
				{
					pos[c] = size + k * min_size;
					// The first non-null voxel from this side marks the boundary. break stops the
					// scan, so only one cell per row and direction is labelled.
					if (model.GetVoxel(pos[0], pos[1], pos[2]) != null)
					{
						normal[b] = pos[b] - base_radius;
						normal[c] = pos[c] - base_radius;
						// dx is reused as 1/length to normalise the radial vector (normal[b],
						// normal[c]).
						dx = (float)(1.0 / Math.Sqrt(normal[b] * normal[b] + normal[c] * normal[c]));
						normal[b] *= dx;
						normal[c] *= dx;
						normal[a] = 0f;
						for (int i = 0; i < count_height; i++)
						{
							pos[a] = size + i * min_size;
							model.SetVoxelNormal(pos[0], pos[1], pos[2], normal[0], normal[1], normal[2]);
						}
						break;
					}
				}
				// Same search from the far end of the row, which labels the opposite side of the
				// circle.
				for (int k = count_base - 1; k >= 0; k--)
				{
					pos[c] = size + k * min_size;
					if (model.GetVoxel(pos[0], pos[1], pos[2]) != null)
					{
						normal[b] = pos[b] - base_radius;
						normal[c] = pos[c] - base_radius;
						dx = (float)(1.0 / Math.Sqrt(normal[b] * normal[b] + normal[c] * normal[c]));
						normal[b] *= dx;
						normal[c] *= dx;
						normal[a] = 0f;
						for (int i = 0; i < count_height; i++)
						{
							pos[a] = size + i * min_size;
							model.SetVoxelNormal(pos[0], pos[1], pos[2], normal[0], normal[1], normal[2]);
						}
						break;
					}
				}
				// сечение вдоль c-оси.
				pos[c] = size + j * min_size;
				for (int k = 0; k < count_base; k++)
				{
					pos[b] = size + k * min_size;
					if (model.GetVoxel(pos[0], pos[1], pos[2]) != null)
					{
						normal[b] = pos[b] - base_radius;
						normal[c] = pos[c] - base_radius;
						dx = (float)(1.0 / Math.Sqrt(normal[b] * normal[b] + normal[c] * normal[c]));
						normal[b] *= dx;
						normal[c] *= dx;
						normal[a] = 0f;
						for (int i = 0; i < count_height; i++)
						{
							pos[a] = size + i * min_size;
							model.SetVoxelNormal(pos[0], pos[1], pos[2], normal[0], normal[1], normal[2]);
						}
						break;
					}
				}
				for (int k = count_base - 1; k >= 0; k--)
				{
					pos[b] = size + k * min_size;
					if (model.GetVoxel(pos[0], pos[1], pos[2]) != null)
					{
						normal[b] = pos[b] - base_radius;
						normal[c] = pos[c] - base_radius;
						dx = (float)(1.0 / Math.Sqrt(normal[b] * normal[b] + normal[c] * normal[c]));
						normal[b] *= dx;
						normal[c] *= dx;
						normal[a] = 0f;
						for (int i = 0; i < count_height; i++)
						{
							pos[a] = size + i * min_size;
							model.SetVoxelNormal(pos[0], pos[1], pos[2], normal[0], normal[1], normal[2]);
						}
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// Starts the recursive cut at the root brick: centre (0.5, 0.5, 0.5), edge 1 and bounding
		/// radius 0.5·√3 ≈ 0.866. That radius is the half diagonal of the unit cube, so the sphere
		/// encloses the whole brick. Nothing happens when the model or its root is null.
		/// </summary>
		unsafe void ProcessVolume(VoxelModel model, ToolpathDescriptor toolpath)
		{
			if (model != null && model.Root != null)
			{
				ProcessBrick(model, model.Root, new Point3DF(0.5f, 0.5f, 0.5f), 0, 1.0f, 
				(float)(0.5 * Math.Sqrt(3.0)), toolpath);
			}
		}
		
		/// <summary>
		/// Classifies one brick with a sphere test on the signed distance from its centre. Above
		/// radius, the brick lies wholly outside the tool and is left alone. Below −radius, it lies
		/// wholly inside and is deleted. Otherwise it straddles the tool surface: it is split, or
		/// at the finest scale its distance and normal are stored.
		/// </summary>
		unsafe void ProcessBrick(VoxelModel model, Voxel* vx, Point3DF center, int scale, float size, 
								float radius, ToolpathDescriptor toolpath)
		{
			VoxelNormalData vnf = toolpath.CutterLocationFunc(toolpath, center, radius);
			if (vnf.cutter_distance > radius)
				return;
			else if (vnf.cutter_distance < -radius)	// cutted
			{
				model.DeleteVoxel(vx);
				return;
			}
			
			// A straddling brick above the finest scale is subdivided. A brick with valid_mask 0
			// has no children yet, so eight are allocated with AllocHGlobal, which the garbage
			// collector does not track. They are zeroed from ZeroFiller, linked to the parent with
			// their child_index, and all marked present by valid_mask 255.
			if (scale < model.Scale)
			{
				Voxel* vv;
				if (vx->valid_mask == 0)
				{
					vv = vx->childs = (Voxel*)Marshal.AllocHGlobal(8 * sizeof(Voxel));
					Marshal.Copy(ZeroFiller, 0 , (IntPtr)vv, 8 * sizeof(Voxel));
					for(int i=0; i<8; i++){
						vv[i].valid_mask=0;vv[i].flags=0;vv[i].childs=null;vv[i].parent=vx;vv[i].child_index=(ushort)i;
					}
					vx->valid_mask=255;
				}
				
				// Child bricks have half the edge and half the bounding radius. Moving the centre
				// by −half on every axis lands on child 0, the low corner.
				scale++;
				size *= 0.5f;
				radius *= 0.5f;
				float half = size * 0.5f;
				center.X -= half;
				center.Y -= half;
				center.Z -= half;
				
				// mask is copied before the calls, so deletions made during recursion do not
				// change which children this call visits. Children are visited in the order 0, 1,
				// 3, 2, 6, 4, 5, 7, so each step moves the centre one edge along a single axis. In
				// a child index, bit 0 is X, bit 1 is Y and bit 2 is Z, and the matching mask bit
				// is 1 << index.
				ushort mask = vx->valid_mask;
				if ((mask & 0x01) != 0)
				{
					ProcessBrick(model, ((Voxel*)vx->childs), center, scale, size, radius, toolpath);
				}
				center.X += size;
				if ((mask & 0x02) != 0)
				{
					ProcessBrick(model, &vx->childs[1], center, scale, size, radius, toolpath);
				}
				center.Y += size;
				if ((mask & 0x08) != 0)
				{
					ProcessBrick(model, &vx->childs[3], center, scale, size, radius, toolpath);
				}
				center.X -= size;
				if ((mask & 0x04) != 0)
				{
					ProcessBrick(model, &vx->childs[2], center, scale, size, radius, toolpath);
				}
				center.Z += size;
				if ((mask & 0x40) != 0)
				{
					ProcessBrick(model, &vx->childs[6], center, scale, size, radius, toolpath);
				}
				center.Y -= size;
				if ((mask & 0x10) != 0)
				{
					ProcessBrick(model, &vx->childs[4], center, scale, size, radius, toolpath);
				}
				center.X += size;
				if ((mask & 0x20) != 0)
				{
					ProcessBrick(model, &vx->childs[5], center, scale, size, radius, toolpath);
				}
				center.Y += size;
				if ((mask & 0x80) != 0)
				{
					ProcessBrick(model, &vx->childs[7], center, scale, size, radius, toolpath);
				}
			}
			else
			{
				// At the finest scale, the normal from the location function is rotated by
				// normalCorrectionMatrix when the workpiece or tool is inclined. It is then scaled
				// to unit length; a zero vector is stored as is. The distance and normal go to the
				// model together.
				if (toolpath.workpieceInclined || toolpath.toolInclined)
				{
					vnf.normal = toolpath.normalCorrectionMatrix.Transform(vnf.normal);
				}
				
				float len = (float)Math.Sqrt(
					vnf.normal.X * vnf.normal.X +
					vnf.normal.Y * vnf.normal.Y +
					vnf.normal.Z * vnf.normal.Z);
				if (len != 0)
				{
					len = 1.0f / len;
					vnf.normal.X *= len;
					vnf.normal.Y *= len;
					vnf.normal.Z *= len;
				}
				model.SetVoxelNormalDataWithDistance(vx, ref vnf);
			}
		}

		/// <summary>
		/// Uses the same root setup as ProcessVolume but changes nothing. It returns true as soon
		/// as a brick reaches into the tool, and false when the model or root is null or no brick
		/// does.
		/// </summary>
		unsafe bool TestCollision(VoxelModel model, ToolpathDescriptor toolpath)
		{
			if (model != null && model.Root != null)
			{
				return TestBrick(model, model.Root, new Point3DF(0.5f, 0.5f, 0.5f), 0, 1.0f, 
				(float)(0.5 * Math.Sqrt(3.0)), toolpath);
			}
			return false;
		}
		
		/// <summary>
		/// A brick wholly outside the tool gives false, and one wholly inside gives true. A
		/// straddling brick at the finest scale also counts as a hit (the final return true), so
		/// contact within one voxel of the surface is reported.
		/// </summary>
		unsafe bool TestBrick(VoxelModel model, Voxel* vx, Point3DF center, int scale, float size, 
								float radius, ToolpathDescriptor toolpath)
		{
			VoxelNormalData vnf = toolpath.CutterLocationFunc(toolpath, center, radius);
			if (vnf.cutter_distance > radius)
				return false;
			else if (vnf.cutter_distance < -radius)	// cutted
				return true;
			
			if (scale < model.Scale)
			{
				// A null pointer or a voxel without children has no child storage. All eight
				// sub-bricks are then tested purely by geometry with null voxels, so the recursion
				// can reach the finest scale without allocating anything. The visiting order
				// matches ProcessBrick, and the first hit ends the search.
				bool empty = vx == null || vx->valid_mask == 0;
				ushort mask;

				if (empty)
				{
					mask = 0xff;
				}
				else
				{
					mask = vx->valid_mask;
				}
				
				scale++;
				size *= 0.5f;
				radius *= 0.5f;
				float half = size * 0.5f;
				center.X -= half;
				center.Y -= half;
				center.Z -= half;
				
				if ((mask & 0x01) != 0)
				{
					if (TestBrick(model, (empty ? null : vx->childs), center, scale, size, radius, toolpath))
						return true;
				}
				center.X += size;
				if ((mask & 0x02) != 0)
				{
					if (TestBrick(model, empty ? null : &(vx->childs[1]), center, scale, size, radius, toolpath))
						return true;
				}
				center.Y += size;
				if ((mask & 0x08) != 0)
				{
					if (TestBrick(model, empty ? null : &(vx->childs[3]), center, scale, size, radius, toolpath))
						return true;
				}
				center.X -= size;
				if ((mask & 0x04) != 0)
				{
					if (TestBrick(model, empty ? null : &(vx->childs[2]), center, scale, size, radius, toolpath))
						return true;
				}
				center.Z += size;
				if ((mask & 0x40) != 0)
				{
					if (TestBrick(model, empty ? null : &(vx->childs[6]), center, scale, size, radius, toolpath))
						return true;
				}
				center.Y -= size;
				if ((mask & 0x10) != 0)
				{
					if (TestBrick(model, empty ? null : &(vx->childs[4]), center, scale, size, radius, toolpath))
						return true;
				}
				center.X += size;
				if ((mask & 0x20) != 0)
				{
					if (TestBrick(model, empty ? null : &(vx->childs[5]), center, scale, size, radius, toolpath))
						return true;
				}
				center.Y += size;
				if ((mask & 0x80) != 0)
				{
					if (TestBrick(model, empty ? null : &(vx->childs[7]), center, scale, size, radius, toolpath))
						return true;
				}
				
				return false;
			}
			
			return true ;
		}
		
		
		//----------------------------------------------------------------------
		//
		//                       TOOL LOCACTION CALCULATORS
		//
		//----------------------------------------------------------------------
		VoxelNormalData Dynamic_3plus2_RadiusMill(ToolpathDescriptor tp, Point3DF center, float voxel_r)
		{
			// Signed distance to the volume swept by a ball-end cutter moving along dpos from pos.
			// The point is taken into the workpiece frame, made relative to the segment start,
			// then taken into the tool frame. Subtracting tool.R from z puts the origin at the
			// ball centre. The nearest segment parameter is first found from the horizontal motion
			// only and clamped to [0, 1].
			VoxelNormalData vnd = new VoxelNormalData();
			float param = 0;

			// Конвертация точки в систему координат заготовки.
			if (tp.workpieceInclined) center = tp.workpieceOrientationMatrix.Transform(center);

			// перенос начала координат в начало участка.
			center.X -= tp.pos.X;
			center.Y -= tp.pos.Y;
			center.Z -= tp.pos.Z;
			
			// Конвертация точки в систему координат инструмента.
			if (tp.toolInclined) center = tp.toolOrientationMatrix.ReverseTransform(center);

            float x = center.X, y = center.Y, z = center.Z - tp.tool.R;
			float denm = tp.dpos.X * tp.dpos.X + tp.dpos.Y * tp.dpos.Y;
			if (denm != 0)
			{
				param = (x * tp.dpos.X + y * tp.dpos.Y) / denm;
				// clamp value in the segment [0; 1]
				if (param < 0) param = 0; else if (param > 1) param = 1;
			}
			// refactor cutter vertical position if we use angled starting point.
			if (tp.dpos.Z * param - z <= 0f)
			{
				x = tp.dpos.X * param - x;
				y = tp.dpos.Y * param - y;
				vnd.cutter_distance = (float)Math.Sqrt(x * x + y * y) - tp.tool.R;
				vnd.normal.X = x;
				vnd.normal.Y = y;
				vnd.normal.Z = 0;
			}
			else
			{
				// Below the ball centre, the parameter is recomputed with the vertical component
				// included. The nearest point on the 3D centre segment then gives a capsule
				// distance.
				param = 0;
				denm += tp.dpos.Z * tp.dpos.Z;
				if (denm != 0)
				{
					param = (x * tp.dpos.X + y * tp.dpos.Y + z * tp.dpos.Z) / denm;
					// clamp value in the segment [0; 1]
					if (param < 0) param = 0; else if (param > 1) param = 1;
				}
				x = tp.dpos.X * param - x;
				y = tp.dpos.Y * param - y;
				z = tp.dpos.Z * param - z;
				vnd.cutter_distance = (float)Math.Sqrt(x * x + y * y + z * z) - tp.tool.R;
				vnd.normal.X = x;
				vnd.normal.Y = y;
				vnd.normal.Z = z;
			}
			return vnd;
		}

		/// <summary>
		/// Signed distance to the volume swept by a toroidal end mill with radius R and corner
		/// radius r moving along dpos. skelRadius = R − r is the radius of the circle traced by the
		/// corner-arc centres, which sit r above the tip. Several cheap cases return early;
		/// otherwise a golden-section search over the segment finds the nearest torus position.
		/// </summary>
		VoxelNormalData Dynamic_3plus2_ToroidalMill(ToolpathDescriptor tp, Point3DF center, float voxel_r)
		{
			// Starts from a far distance and an upward normal, so the later branches can compare
			// absolute distances against this candidate.
			VoxelNormalData vnd = new VoxelNormalData { cutter_distance = 1000000, normal = new Point3DF(0,0,1) };
			float param = 0.0f;

			// Конвертация точки в систему координат заготовки.
			if (tp.workpieceInclined) center = tp.workpieceOrientationMatrix.Transform(center);

			// перенос начала координат в начало участка.
			center.X -= tp.pos.X;
			center.Y -= tp.pos.Y;
			center.Z -= tp.pos.Z;
			
			// Конвертация точки в систему координат инструмента.
			if (tp.toolInclined) center = tp.toolOrientationMatrix.ReverseTransform(center);

			// Unlike the ball-end case, z stays relative to the tool tip. param is the clamped
			// projection of the point onto the horizontal motion, and dir* is the vector from the
			// point to the tip position at that parameter.
			float x = center.X, y = center.Y, z = center.Z;
			float denm = tp.dpos.X * tp.dpos.X + tp.dpos.Y * tp.dpos.Y;
			if (denm != 0)
			{
				param = (x * tp.dpos.X + y * tp.dpos.Y) / denm;
				
				// clamp value in the segment [0; 1]
				if (param < 0) param = 0; else if (param > 1) param = 1;
			}
			float dirx = tp.dpos.X * param - x;		// in fact it is (-dirx)
			float diry = tp.dpos.Y * param - y;		// in fact it is (-diry)
			float dirz = tp.dpos.Z * param - z;		// in fact it is (-dirz)
			float skelRadius = tp.tool.R - tp.tool.r;

			// The point is at least r above the tip at param. The candidate is the cylinder
			// distance: distance from the axis minus R. If the point is no deeper than r inside,
			// that distance decides. For horizontal motion or param 0, the bottom distance dirz
			// replaces it when larger. Points at least R + r above the tip also return here; the
			// others fall through with this candidate.
			if (dirz <= -tp.tool.r)
			{
				vnd.cutter_distance = (float)Math.Sqrt(dirx * dirx + diry * diry) - tp.tool.R;
				vnd.normal.X = dirx;
				vnd.normal.Y = diry;
				vnd.normal.Z = 0;

				if (vnd.cutter_distance >= -tp.tool.r)
					return vnd;

                if (tp.dpos.Z == 0 || param == 0)
				{
					if (dirz > vnd.cutter_distance)
					{
						vnd.cutter_distance = dirz;
						vnd.normal.X = vnd.normal.Y = 0;
						vnd.normal.Z = 1;
					}
					return vnd;
				}

				if (dirz <= -(tp.tool.R + tp.tool.r))
				{
					return vnd;
				}
			}
			else if (tp.dpos.Z == 0 || param == 0)
			{
				float r = dirx * dirx + diry * diry;
				if (r <= skelRadius * skelRadius)
				{
					vnd.cutter_distance = dirz;
					vnd.normal.X = 0;
					vnd.normal.Y = 0;
					vnd.normal.Z = 1;
				}
				else
				{
					r = (float)Math.Sqrt(r);
					float clr_dr = r - skelRadius;
					dirz += tp.tool.r;
					vnd.cutter_distance = (float)Math.Sqrt(clr_dr * clr_dr + dirz * dirz) - tp.tool.r;
					clr_dr /= r;
					vnd.normal.X = dirx * clr_dr;
					vnd.normal.Y = diry * clr_dr;
					vnd.normal.Z = dirz;
				}
				return vnd;
			}

			// Base test withing the cutter base radius
			if ((x * x + y * y <= skelRadius * skelRadius) && (z <= tp.tool.r ||
				((vnd.cutter_distance >= 0 ? vnd.cutter_distance : -vnd.cutter_distance) > z)))
			{
				vnd.cutter_distance = -z;
				vnd.normal.X = vnd.normal.Y = 0;
				vnd.normal.Z = 1;
				
				if (z <= tp.tool.r)
					return vnd;
			}

			// Golden-section search on [0, param] for the segment parameter that minimises the
			// squared distance from the point to the corner-centre circle of the moving tool. (3 −
			// √5)/2 ≈ 0.382 places the first inner probe. The bracket shrinks until its width is
			// at most approx_err. The search is skipped when param is essentially zero.
			double param0 = 0.0;
			double param1 = param;
			double param2 = (3.0 - Math.Sqrt(5)) * 0.5 * param1;
			double param3 = param1 - param2;
			double wx, wy, wz;

			if (param > epsilon)
			{
				do
				{
					wx = tp.dpos.X * param2 - x;
					wy = tp.dpos.Y * param2 - y;
					wz = tp.dpos.Z * param2 - z + tp.tool.r;
					double dist1 = Math.Sqrt(wx * wx + wy * wy) - skelRadius;
					dist1 = dist1 * dist1 + wz * wz;
					wx = tp.dpos.X * param3 - x;
					wy = tp.dpos.Y * param3 - y;
					wz = tp.dpos.Z * param3 - z + tp.tool.r;
					double dist2 = Math.Sqrt(wx * wx + wy * wy) - skelRadius;
					dist2 = dist2 * dist2 + wz * wz;
					if (dist1 <= dist2)
					{
						param1 = param3;
						param3 = param2;
						param2 = param0 + param1 - param2;
					}
					else
					{
						param0 = param2;
						param2 = param3;
						param3 = param0 + param1 - param3;
					}
				} while (param1 - param0 > tp.approx_err);
			}
			// The midpoint of the final bracket gives the torus distance. dist0 is the radial
			// offset from the corner circle and wz the vertical one, and the larger of the two in
			// magnitude sets the sign. That signed Euclidean length minus r is the signed distance
			// to the corner surface.
			double paramMid = (param0 + param1) * 0.5;
			wx = tp.dpos.X * paramMid - x;
			wy = tp.dpos.Y * paramMid - y;
			wz = tp.dpos.Z * paramMid - z + tp.tool.r;
			double dist0 = Math.Sqrt(wx * wx + wy * wy) - skelRadius;
			double dist;
			if (Math.Abs(dist0) > Math.Abs(wz))
				dist = dist0 > 0 ? 1 : -1;
			else
				dist = wz > 0 ? 1 : -1;
			dist0 = Math.Sqrt(dist0 * dist0 + wz * wz);

			dist = dist0 * dist - tp.tool.r;
			dist0 = dist > 0 ? dist : -dist;

			// The torus result replaces the candidate only when it is nearer the surface. Below
			// corner level, the normal can come from the start torus if it faces along dpos. When
			// param reached 1 and the point is above the end tip, it can come from the end torus
			// if it faces against dpos. A return happens only in those facing cases.
			if ((vnd.cutter_distance >= 0 ? vnd.cutter_distance : -vnd.cutter_distance) > dist0)
			{
				vnd.cutter_distance = (float)dist;
				if (z < tp.tool.r)
				{
					double eq0 = Math.Sqrt(x * x + y * y);
					if (eq0 > skelRadius)
					{
						eq0 = (eq0 - skelRadius) / eq0;
						vnd.normal.X = -(float)(eq0 * x);
						vnd.normal.Y = -(float)(eq0 * y);
						vnd.normal.Z = -z + tp.tool.r;
                        if (vnd.normal.X * tp.dpos.X + vnd.normal.Y * tp.dpos.Y + vnd.normal.Z * tp.dpos.Z > 0)
                            return vnd;
					}
				}
				if (z > tp.dpos.Z && param == 1.0)
				{
					dirx = x - tp.dpos.X;
					diry = y - tp.dpos.Y;
					dirz = z - tp.dpos.Z;
					double eq0 = Math.Sqrt(dirx * dirx + diry * diry);
					if (eq0 > skelRadius)
					{
						eq0 = (eq0 - skelRadius) / eq0;
						vnd.normal.X = -(float)(eq0 * dirx);
						vnd.normal.Y = -(float)(eq0 * diry);
						vnd.normal.Z = -dirz + tp.tool.r;
                        if (vnd.normal.X * tp.dpos.X + vnd.normal.Y * tp.dpos.Y + vnd.normal.Z * tp.dpos.Z < 0)
                            return vnd;
					}
				}
				double wlen = Math.Sqrt(tp.dpos.X * tp.dpos.X + tp.dpos.Y * tp.dpos.Y);
				// critical_cos is 2^−Scale. When the path rises by less than ten times that per
				// horizontal length, and the mid vector is almost perpendicular to dpos (|cos|
				// below critical_cos), a radial normal is used. That normal is scaled by the
				// offset from the skeleton circle, with Z clipped at 0.
				if (tp.dpos.Z / wlen < tp.critical_cos * 10)
				{
					double dot = Math.Sqrt((wx * wx + wy * wy + wz * wz) * (wlen * wlen + tp.dpos.Z * tp.dpos.Z));
					if (dot > 0 && Math.Abs((wx * tp.dpos.X + wy * tp.dpos.Y + wz * tp.dpos.Z) / dot) < tp.critical_cos)
					{
						wlen = Math.Sqrt(wx * wx + wy * wy);
						if (wlen > 0)
						{
							wlen = Math.Abs((wlen - skelRadius) / wlen);
							vnd.normal.X = (float)(wlen * wx);
							vnd.normal.Y = (float)(wlen * wy);
							vnd.normal.Z = (float)(wz > 0 ? wz : 0);
						}
						return vnd;
					}
				}
				// Fallback normal: the horizontal part of the mid vector, with Z set to the
				// magnitude of its horizontal dot product with dpos divided by dpos.Z.
				vnd.normal.X = (float)wx;
				vnd.normal.Y = (float)wy;
				vnd.normal.Z = (float)Math.Abs((wx * tp.dpos.X + wy * tp.dpos.Y) / tp.dpos.Z);
			}

			return vnd;
		}

		/// <summary>
		/// Distance to a stationary ball-end cutter at pos. After the frame changes, points above
		/// the ball centre (z &gt; R) are measured radially to the shank, and lower points to the
		/// sphere centred R above the tip. Example: R 0.1 and point (0.3, 0, 0.05) give z −0.05 and
		/// distance √0.0925 − 0.1 ≈ 0.204. The normal points from the point toward the nearest axis
		/// point.
		/// </summary>
		VoxelNormalData Static_RadiusMill(ToolpathDescriptor tp, Point3DF center, float voxel_r)
		{
			// Конвертация точки в систему координат заготовки.
			if (tp.workpieceInclined) center = tp.workpieceOrientationMatrix.Transform(center);

			// перенос начала координат в начало участка.
			center.X -= tp.pos.X;
			center.Y -= tp.pos.Y;
			center.Z -= tp.pos.Z;
			
			// Конвертация точки в систему координат инструмента.
			if (tp.toolInclined) center = tp.toolOrientationMatrix.ReverseTransform(center);
			center.Z = center.Z > tp.tool.R ? 0 : center.Z - tp.tool.R;
			VoxelNormalData vnd = new VoxelNormalData();
			vnd.cutter_distance = (float)Math.Sqrt(center.X * center.X + center.Y * center.Y + center.Z * center.Z) - tp.tool.R;
			vnd.normal.X = -center.X;
			vnd.normal.Y = -center.Y;
			vnd.normal.Z = -center.Z;
			return vnd;
		}


		/// <summary>
		/// Distance to a stationary cutter with a general profile in the tool frame. The profile
		/// has a shank of radius RH above H, a cone with the b_* terms, a bottom with the a_* terms
		/// (flat or conical), and an optional corner arc of radius r centred at (e, h) between Aarc
		/// and Barc. A surface competes when the point projects onto its span, and the candidate
		/// nearest zero wins. bclean marks points no surface has claimed; br and bz record their
		/// side.
		/// </summary>
		VoxelNormalData Static_CommonEndMill(ToolpathDescriptor tp, Point3DF center, float voxel_r)
		{
			VoxelNormalData vnd = new VoxelNormalData();
			vnd.cutter_distance = 1000000;

			// Конвертация точки в систему координат заготовки.
			if (tp.workpieceInclined) center = tp.workpieceOrientationMatrix.Transform(center);

			// перенос начала координат в начало участка.
			center.X -= tp.pos.X;
			center.Y -= tp.pos.Y;
			center.Z -= tp.pos.Z;

			// Конвертация точки в систему координат инструмента.
			if (tp.toolInclined) center = tp.toolOrientationMatrix.ReverseTransform(center);

			float x = center.X;
			float y = center.Y;
			float z = center.Z;

			float dr = (float)Math.Sqrt(x * x + y * y);
			bool bclean = true;
			bool br = false;
			bool bz = false;

			vnd.normal.X = -x;
			vnd.normal.Y = -y;
			vnd.normal.Z = 0;
			// Points at or above H use the shank: radial distance minus RH. If they are also more
			// than voxel_r above hMax, that answer is final.
			if (z >= tp.tool.H)
			{
				vnd.cutter_distance = dr - tp.tool.RH;
				if (z - tp.tool.hMax > voxel_r)
					return vnd;
				bclean = false;
			}
			else
			{
				br = dr < tp.tool.RH;
			}

            // Cone b: tr is the perpendicular distance to the cone line and tz the position along
            // it measured from H1. Past the top of the cone, an unclaimed point takes its distance
            // to the rim (RH, H), signed from the side flags. Within the cone span, tr competes
            // with the candidate. Below it, br records the side for the final clean case.
            if (tp.tool.b_sin != 0)
            {
                float tr = (dr - tp.tool.RH + (tp.tool.H - z) * tp.tool.b_tg) * tp.tool.b_cos;
                float tz = (z - tp.tool.H1) / tp.tool.b_cos + tr * tp.tool.b_tg;

                if (tz > (tp.tool.H - tp.tool.H1) / tp.tool.b_cos)
                {
                    if (bclean)
                    {
                        float sign = ((tp.tool.b_sin > 0f ? tr < 0 && br : tr < 0 || br) ? -1f : 1f);
                        tr = dr - tp.tool.RH;
                        tz = z - tp.tool.H;
                        vnd.cutter_distance = sign * (float)Math.Sqrt(tr * tr + tz * tz);
                        vnd.normal.Z = dr * tp.tool.b_tg;
                        bclean = false;
                    }
                }
                else if (tz >= tp.tool.B)
                {
                    if (Math.Abs(tr) < Math.Abs(vnd.cutter_distance))
                    {
                        vnd.cutter_distance = tr;
                        vnd.normal.Z = dr * tp.tool.b_tg;
                    }
                    bclean = false;
                }
                else
                {
                    bclean = true;
                    br = tr < 0f;
                }
            }

            // Flat bottom (a_sin 0): inside radius R − A, the bottom plane competes with distance
            // −z. The normal Z of 1e6 makes the normal effectively vertical once ProcessBrick
            // normalises it. A positive result means the point is below the tip, outside the tool,
            // and returns at once.
            if (tp.tool.a_sin == 0)
            {
                if (dr <= tp.tool.R - tp.tool.A)
                {
                    if (Math.Abs(z) < Math.Abs(vnd.cutter_distance))
                    {
                        vnd.cutter_distance = -z;
                        vnd.normal.Z = 1000000;

                        if (vnd.cutter_distance > 0)
                            return vnd;
                    }
                    bclean = false;
                }
                else
                {
                    bz = z > 0f;
                }
            }
            else
            {
                // Conical bottom: the same projection as cone b, measured from H1 downwards. When
                // tz goes beyond R/a_cos along the cone line, the function returns the distance
                // from the tool origin with a +Z normal.
                float tr = (dr - tp.tool.R + (tp.tool.H1 - z) * tp.tool.a_ctg) * tp.tool.a_sin;
                float tz = (tp.tool.H1 - z) / tp.tool.a_sin - tr * tp.tool.a_ctg;

                if (tz > tp.tool.R / tp.tool.a_cos)
                {
                    vnd.cutter_distance = (float)Math.Sqrt(dr * dr + z * z);
                    vnd.normal.X = 0;
                    vnd.normal.Y = 0;
                    vnd.normal.Z = 1;
                    return vnd;
                }

                if (tz >= tp.tool.A)
                {
                    if (Math.Abs(tr) < Math.Abs(vnd.cutter_distance))
                    {
                        vnd.cutter_distance = tr;
                        vnd.normal.Z = dr * tp.tool.a_ctg;
                    }
                    bclean = false;
                }
                else
                {
                    bz = tr < 0f;
                }
            }

            // Corner arc: angle is the direction from the arc centre (e, h) to the point. Inside
            // the arc's angular span, the distance to the circle competes, negated for an inverse
            // corner. The normal Z follows the slope tan(angle), with its sign set by whether the
            // point is above or below h.
            if (tp.tool.r > 0)
            {
                float cr = tp.tool.e - dr;
                float cz = z - tp.tool.h;
                float angle = (float)Math.Atan2(cz, cr);
                if (tp.tool.bInverseCorner ? angle > tp.tool.Aarc && angle < tp.tool.Barc
                    : tp.tool.Barc < tp.tool.Aarc ? angle > tp.tool.Barc && angle < tp.tool.Aarc
                    : angle > tp.tool.Barc || angle < tp.tool.Aarc)
                {
                    cr = (float)Math.Sqrt(cr * cr + cz * cz) - tp.tool.r;
                    if (Math.Abs(cr) < Math.Abs(vnd.cutter_distance))
                    {
                        vnd.cutter_distance = tp.tool.bInverseCorner ? -cr : cr;
                        vnd.normal.Z = (tp.tool.bInverseCorner ? tp.tool.h < z : tp.tool.h > z)
                            ? dr * Math.Abs((float)Math.Tan(angle))
                            : -dr * Math.Abs((float)Math.Tan(angle));
                    }
                    bclean = false;
                }
            }

            // No surface claimed the point, so the nearer of the edge points (BR, BH) and (AR, AH)
            // gives the distance. The side flags are combined with AND, or with OR for inverse
            // cones, and also checked against the corner arc when r > 0. The result is negative
            // when those flags say the point is inside.
            if (bclean)
            {
                // to cones cut view.
                float dist_b = dr - tp.tool.BR;
                float dz = z - tp.tool.BH;
                dist_b = dist_b * dist_b + dz * dz;
                float dist_t = dr - tp.tool.AR;
                dz = z - tp.tool.AH;
                dist_t = dist_t * dist_t + dz * dz;
                float dist_c = tp.tool.e - dr;
                dz = z - tp.tool.h;
                dist_c = (float)Math.Sqrt(dist_c * dist_c + dz * dz) - tp.tool.r;

                bool inside = tp.tool.bInverseCones ? br | bz : br & bz;
                if (tp.tool.r > 0)
                    inside = tp.tool.bInverseCorner ? inside && dist_c > 0 : inside && dist_c < 0;

                if (dist_t < dist_b)
                {
                    vnd.cutter_distance = inside ? -(float)Math.Sqrt(dist_t) : (float)Math.Sqrt(dist_t);
                    if (tp.tool.r > 0)
                    {
                        vnd.normal.Z = (tp.tool.bInverseCorner ? tp.tool.h < tp.tool.AH : tp.tool.h > tp.tool.AH)
                            ? dr * Math.Abs((float)Math.Tan(tp.tool.Aarc))
                            : -dr * Math.Abs((float)Math.Tan(tp.tool.Aarc));
                    }
                    else
                    {
                        vnd.normal.Z = dr * tp.tool.b_tg;
                    }
                }
                else
                {
                    vnd.cutter_distance = inside ? -(float)Math.Sqrt(dist_b) : (float)Math.Sqrt(dist_b);
                    if (tp.tool.r > 0)
                    {
                        vnd.normal.Z = (tp.tool.bInverseCorner ? tp.tool.h < tp.tool.BH : tp.tool.h > tp.tool.BH)
                            ? dr * Math.Abs((float)Math.Tan(tp.tool.Barc))
                            : -dr * Math.Abs((float)Math.Tan(tp.tool.Barc));
                    }
                    else
                    {
                        vnd.normal.Z = dr * tp.tool.b_tg;
                    }
                }
            }

            return vnd;
		}
		
		
		VoxelNormalData Generic_5D_LocationFunc(ToolpathDescriptor tp, Point3DF center, float voxel_r)
		{
            VoxelNormalData vnd;
            VoxelNormalData vnd0;
            VoxelNormalData vnd1;
            VoxelNormalData vnd2;
            VoxelNormalData vnd_min;

            // Approximates a tool whose pose changes along the step by running the inner static
            // function at four poses, t = 0, 1/3, 2/3 and 1. The poses come from
            // oriItpToolPositions and oriItpToolMatrixes. The end pose (index 3) is evaluated
            // first. Any pose that already holds the whole brick (distance < −voxel_r) is returned
            // at once.
            tp.pos = tp.oriItpToolPositions[3];
            tp.toolOrientationMatrix = tp.oriItpToolMatrixes[3];
            vnd = tp.InnerCutterLocationFunc(tp, center, voxel_r);
            if (vnd.cutter_distance < -voxel_r)
                return vnd;

            tp.pos = tp.oriItpToolPositions[0];
            tp.toolOrientationMatrix = tp.oriItpToolMatrixes[0];
            vnd0 = tp.InnerCutterLocationFunc(tp, center, voxel_r);
            if (vnd0.cutter_distance < -voxel_r)
                return vnd0;

            tp.pos = tp.oriItpToolPositions[1];
            tp.toolOrientationMatrix = tp.oriItpToolMatrixes[1];
            vnd1 = tp.InnerCutterLocationFunc(tp, center, voxel_r);
            if (vnd1.cutter_distance < -voxel_r)
                return vnd1;

            tp.pos = tp.oriItpToolPositions[2];
            tp.toolOrientationMatrix = tp.oriItpToolMatrixes[2];
            vnd2 = tp.InnerCutterLocationFunc(tp, center, voxel_r);
            if (vnd2.cutter_distance < -voxel_r)
                return vnd2;
            
            // Keeps the smallest of the four distances and records the normal correction matrix of
            // its pose. ProcessBrick can then rotate the normal with the matrix of the pose that
            // produced it.
            if (vnd.cutter_distance < vnd2.cutter_distance)
            {
                vnd_min = vnd;
                tp.normalCorrectionMatrix = tp.oriItpCorrMatrixes[3];
            }
            else
            {    
                vnd_min = vnd2;
                tp.normalCorrectionMatrix = tp.oriItpCorrMatrixes[2];
            }

            if (vnd1.cutter_distance < vnd_min.cutter_distance)
            {
                vnd_min = vnd1;
                tp.normalCorrectionMatrix = tp.oriItpCorrMatrixes[1];
            }
            
            if (vnd0.cutter_distance < vnd_min.cutter_distance)
            {
                vnd_min = vnd0;
                tp.normalCorrectionMatrix = tp.oriItpCorrMatrixes[0];
            }

            // With samples taken relative to t = 0, the cubic through the four samples has
            // derivative a·t² + 2b·t + c. Here a is three times the cubic coefficient, b the
            // quadratic coefficient and c the slope at 0. Its roots (−b ± √(b² − ac))/a are
            // stationary points, and a·t + b > 0 is the second-derivative test. So only interior
            // minima are tried, and none when a is 0.
            float vnd1_diffest = vnd1.cutter_distance - vnd0.cutter_distance;
            float vnd2_diffest = vnd2.cutter_distance - vnd0.cutter_distance;
            float vnd_diffest = vnd.cutter_distance - vnd0.cutter_distance;
            float a = 13.5f * (3.0f * (vnd1_diffest - vnd2_diffest) + vnd_diffest);
            float b = 18.0f * vnd2_diffest - 4.5f * vnd_diffest - 22.5f * vnd1_diffest; 
            float c = 9.0f * vnd1_diffest - 4.5f * vnd2_diffest + vnd_diffest;
            float denm = b * b - a * c;
            if (denm >= 0 && a != 0)
            {
                denm = (float)Math.Sqrt(denm);
                float t = (-b + denm) / a;
                if (t > 0 && t < 1 && a * t + b > 0)
                {
                    // The extra pose moves linearly between the end positions and rotates tp.ori
                    // by t times the total angle about the rotation axis. Its correction matrix is
                    // rebuilt from the new tool matrix, and it is used only when it beats the best
                    // sample.
                    tp.pos = Point3DF.Interpolate(ref tp.oriItpToolPositions[0], ref tp.oriItpToolPositions[3], t);
                    if (tp.oriItpOriAngle > 0)
                    {
                        tp.toolOrientationMatrix = TransformMatrix.GetEulerMatrixZVW(
                        OriAnglesF.FromVector(TransformMatrix.GetVectorRotationMatrix(
                            tp.oriItpOriAngle * t, tp.oriItpRotationAxis).Transform(tp.ori)));
                    }

                    vnd2 = tp.InnerCutterLocationFunc(tp, center, voxel_r);
                    if (vnd2.cutter_distance < vnd_min.cutter_distance)
                    {
                        tp.normalCorrectionMatrix = tp.workpieceOrientationMatrix.RevMultiply(tp.toolOrientationMatrix);
                        return vnd2;
                    }
                }
                
                // The other root is checked the same way when the first one did not give a smaller
                // distance.
                t = (-b - denm) / a;
                if (t > 0 && t < 1 && a * t + b > 0)
                {
                    tp.pos = Point3DF.Interpolate(ref tp.oriItpToolPositions[0], ref tp.oriItpToolPositions[3], t);
                    if (tp.oriItpOriAngle > 0)
                    {
                        tp.toolOrientationMatrix = TransformMatrix.GetEulerMatrixZVW(
                        OriAnglesF.FromVector(TransformMatrix.GetVectorRotationMatrix(
                            tp.oriItpOriAngle * t, tp.oriItpRotationAxis).Transform(tp.ori)));
                    }

                    vnd2 = tp.InnerCutterLocationFunc(tp, center, voxel_r);
                    if (vnd2.cutter_distance < vnd_min.cutter_distance)
                    {
                        tp.normalCorrectionMatrix = tp.workpieceOrientationMatrix.RevMultiply(tp.toolOrientationMatrix);
                        return vnd2;
                    }
                }
            }

            return vnd_min;
		}
		
		//----------------------------------------------------------------------
		//
		//                      MACHINING CALCULATORS
		//
		//----------------------------------------------------------------------
		public SimulationError MakeMillingStep(
				VoxelModel model, CuttingPoint P0, CuttingPoint P1,
				Point3DF workpieceZeroShift, OriAnglesF workpieceOriAngles, 
				bool bUse_5D_Optimisation, bool bTestCollision)
		{
			// Entry point for one milling move from P0 to P1. It checks the model, tool readiness
			// and the tool group (milling cutters, drills or threading) before doing any geometry.
			if (model == null) return SimulationError.ParamError;
			if (!P1.tool_ready) return SimulationError.ToolNotReady;
			
			if(P1.tool.tool_group != ToolGroupType.MillingCutters &&
				P1.tool.tool_group != ToolGroupType.Drills &&
				P1.tool.tool_group != ToolGroupType.Threading)
				return SimulationError.WrongToolType;
			
			try
			{
				// Rejects a tool radius smaller than one finest voxel edge, MaxSize / 2^Scale. For
				// example, MaxSize 100 at Scale 8 gives 0.39, so R 0.3 returns SmallRadius.
				if (model.MaxSize * (float)Math.Pow(0.5, model.Scale) > P1.tool.R)
					return SimulationError.SmallRadius;
				
				// Positions are shifted by the workpiece zero and scaled by SizeFactor into the
				// unit coordinates the octree uses. Tool dimensions are scaled later, in the
				// chosen step method.
				P0.pos.X -= workpieceZeroShift.X;
				P0.pos.Y -= workpieceZeroShift.Y;
				P0.pos.Z -= workpieceZeroShift.Z;
				P1.pos.X -= workpieceZeroShift.X;
				P1.pos.Y -= workpieceZeroShift.Y;
				P1.pos.Z -= workpieceZeroShift.Z;
				P0.pos.X *= model.SizeFactor;
				P0.pos.Y *= model.SizeFactor;
				P0.pos.Z *= model.SizeFactor;
				P1.pos.X *= model.SizeFactor;
				P1.pos.Y *= model.SizeFactor;
				P1.pos.Z *= model.SizeFactor;
				
				// The five-axis path handles cone-shaped or non-tangential tools and, with
				// optimisation on, any change of tool orientation. Other ball and toroidal mills
				// go to the swept-segment path.
				if (P1.tool.a_sin != 0 || P1.tool.b_sin != 0 || !P1.tool.bTangential ||
					(bUse_5D_Optimisation && (P0.ori.X != P1.ori.X || P0.ori.Y != P1.ori.Y || P0.ori.Z != P1.ori.Z)))
					return MakeMillingStep_5coord(model, P0, P1, workpieceOriAngles, bUse_5D_Optimisation, bTestCollision);
				
				return MakeMillingStep_3plus2(model, P0, P1, workpieceOriAngles, bTestCollision);
			}
			catch (OutOfMemoryException ex)
			{
				// OutOfMemoryException, which AllocHGlobal in ProcessBrick can throw, maps to
				// OutOfMemory. Any other exception maps to GenericException.
				return SimulationError.OutOfMemory;
			} 
			catch 
			{
				return SimulationError.GenericException;
			}
		}
		
		/// <summary>
		/// Evaluates the tool as a stationary shape at one or more poses, not as a swept segment.
		/// The descriptor holds the workpiece and tool rotation matrices, a tool scaled into unit
		/// coordinates, and the pose at P1. The tool counts as inclined if either endpoint's
		/// orientation has an X or Y component.
		/// </summary>
		public SimulationError MakeMillingStep_5coord(
				VoxelModel model, CuttingPoint P0, CuttingPoint P1,
				OriAnglesF workpieceOriAngles, 
				bool bUse_5D_Optimisation, bool bTestCollision)
		{
			ToolpathDescriptor tp = new ToolpathDescriptor {
				workpieceOrientationMatrix = TransformMatrix.GetEulerMatrixZVW(workpieceOriAngles.ConvertToRadians()),
				workpieceInclined = workpieceOriAngles.Phi != 0.0 || workpieceOriAngles.Theta != 0.0 || workpieceOriAngles.Psi != 0.0,
				toolOrientationMatrix = TransformMatrix.GetEulerMatrixZVW(OriAnglesF.FromVector(P1.ori)),
				toolInclined = P1.ori.X != 0.0 || P1.ori.Y != 0.0 ||
					P0.ori.X != 0.0 || P0.ori.Y != 0.0,
				tool = P1.tool };
			// normalCorrectionMatrix is built from the workpiece matrix and the tool matrix by
			// RevMultiply. ProcessBrick applies it to normals from the location function when
			// either frame is inclined.
			tp.normalCorrectionMatrix = tp.workpieceOrientationMatrix.RevMultiply(tp.toolOrientationMatrix);
			
			// Every linear profile dimension is scaled like the positions, so distances compare in
			// unit coordinates. The sine, cosine, tangent and arc-angle terms have no unit and
			// stay as they are.
			tp.tool.R *= model.SizeFactor;
			tp.tool.r *= model.SizeFactor;
			tp.tool.H *= model.SizeFactor;
			tp.tool.H1 *= model.SizeFactor;
			tp.tool.h *= model.SizeFactor;
			tp.tool.e *= model.SizeFactor;
			tp.tool.RH *= model.SizeFactor;
			tp.tool.A *= model.SizeFactor;
			tp.tool.B *= model.SizeFactor;
			tp.tool.AH *= model.SizeFactor;
			tp.tool.AR *= model.SizeFactor;
			tp.tool.BH *= model.SizeFactor;
			tp.tool.BR *= model.SizeFactor;

			tp.pos = P1.pos;
			tp.ori = P0.ori;

			tp.dpos.X = P1.pos.X - P0.pos.X;
			tp.dpos.Y = P1.pos.Y - P0.pos.Y;
			tp.dpos.Z = P1.pos.Z - P0.pos.Z;
			if (tp.toolInclined) tp.dpos = tp.toolOrientationMatrix.ReverseTransform(tp.dpos);

			// critical_cos is 2^−Scale here as in the swept path.
			tp.critical_cos = 1 / Math.Pow(2, model.Scale);
			
			// Cone or non-tangential tools use the general profile function. Otherwise r == R
			// selects the sphere test, and any other corner radius also uses the general profile.
			if (P1.tool.a_sin != 0 || P1.tool.b_sin != 0 || !P1.tool.bTangential)
			{
				tp.InnerCutterLocationFunc = Static_CommonEndMill;
			}
			else if (tp.tool.r == tp.tool.R)
			{
				tp.InnerCutterLocationFunc = Static_RadiusMill;
			}
			else
			{
				tp.InnerCutterLocationFunc = Static_CommonEndMill;
			}
			
			if (bUse_5D_Optimisation)
			{
				// Prepares four poses at t = 0, 1/3, 2/3 and 1. Positions are interpolated
				// linearly, and orientations rotate P0.ori by one and two thirds of the angle to
				// P1.ori. When the axis or angle is below epsilon, all four poses share the end
				// matrices and oriItpOriAngle is 0. Generic_5D_LocationFunc then leaves the
				// orientation unchanged for its interpolated pose.
				tp.oriItpOriAngle = OriVectorF.GetVectorRotationAngle(P0.ori, P1.ori);
				tp.oriItpRotationAxis = OriVectorF.GetVectorRotationAxis(P0.ori, P1.ori);

				if (tp.oriItpRotationAxis.Module() < epsilon || Math.Abs(tp.oriItpOriAngle) < epsilon)
				{
					tp.oriItpOriAngle = 0f;
					tp.oriItpToolMatrixes[0] = new TransformMatrix(tp.toolOrientationMatrix);
					tp.oriItpToolMatrixes[1] = new TransformMatrix(tp.toolOrientationMatrix);
					tp.oriItpToolMatrixes[2] = new TransformMatrix(tp.toolOrientationMatrix);
					tp.oriItpToolMatrixes[3] = new TransformMatrix(tp.toolOrientationMatrix);
					tp.oriItpCorrMatrixes[0] = new TransformMatrix(tp.normalCorrectionMatrix);
					tp.oriItpCorrMatrixes[1] = new TransformMatrix(tp.normalCorrectionMatrix);
					tp.oriItpCorrMatrixes[2] = new TransformMatrix(tp.normalCorrectionMatrix);
					tp.oriItpCorrMatrixes[3] = new TransformMatrix(tp.normalCorrectionMatrix);
				}
				else
				{
					tp.oriItpToolMatrixes[0] = TransformMatrix.GetEulerMatrixZVW(OriAnglesF.FromVector(P0.ori));
					tp.oriItpCorrMatrixes[0] = tp.workpieceOrientationMatrix.RevMultiply(tp.oriItpToolMatrixes[0]);
					
					OriVectorF ori0 = TransformMatrix.GetVectorRotationMatrix(tp.oriItpOriAngle / 3, tp.oriItpRotationAxis).Transform(P0.ori);
					OriVectorF ori1 = TransformMatrix.GetVectorRotationMatrix(tp.oriItpOriAngle * 2 / 3, tp.oriItpRotationAxis).Transform(P0.ori);
					
					tp.oriItpToolMatrixes[1] = TransformMatrix.GetEulerMatrixZVW(OriAnglesF.FromVector(ori0));
					tp.oriItpCorrMatrixes[1] = tp.workpieceOrientationMatrix.RevMultiply(tp.oriItpToolMatrixes[1]);
					
					tp.oriItpToolMatrixes[2] = TransformMatrix.GetEulerMatrixZVW(OriAnglesF.FromVector(ori1));
					tp.oriItpCorrMatrixes[2] = tp.workpieceOrientationMatrix.RevMultiply(tp.oriItpToolMatrixes[2]);

					tp.oriItpToolMatrixes[3] = new TransformMatrix(tp.toolOrientationMatrix);
					tp.oriItpCorrMatrixes[3] = new TransformMatrix(tp.normalCorrectionMatrix);
				}
				
				tp.oriItpToolPositions[0] = P0.pos;
                tp.oriItpToolPositions[1] = Point3DF.Interpolate(ref P0.pos, ref P1.pos, 0.33333334f);
                tp.oriItpToolPositions[2] = Point3DF.Interpolate(ref P0.pos, ref P1.pos, 0.66666669f);
                tp.oriItpToolPositions[3] = P1.pos;
                
                // Generic_5D_LocationFunc becomes the brick test and calls the inner function once
                // per pose. Without optimisation the inner function is used directly, so only the
                // tool at P1 is tested.
                tp.CutterLocationFunc = Generic_5D_LocationFunc;
             }
             else
             {
                tp.CutterLocationFunc = tp.InnerCutterLocationFunc;
             }

			// In collision mode the method only reports whether the tool reaches material, leaving
			// the model unchanged. Otherwise the volume is cut.
			if (bTestCollision) 
			{
                if (TestCollision(model, tp))
                    return SimulationError.Collision;
            }
            else
			    ProcessVolume(model, tp);
		
			return SimulationError.OK;
		}
		
		/// <summary>
		/// Swept-segment path for ball and toroidal mills. One location function measures distance
		/// to the whole motion from pos along dpos in the tool frame, with no pose sampling. Only R
		/// and r are scaled, since the dynamic functions use nothing else of the profile.
		/// </summary>
		public SimulationError MakeMillingStep_3plus2(
				VoxelModel model, CuttingPoint P0, CuttingPoint P1,
				OriAnglesF workpieceOriAngles, 
				bool bTestCollision)
		{
			ToolpathDescriptor tp = new ToolpathDescriptor {
				workpieceOrientationMatrix = 
						TransformMatrix.GetEulerMatrixZVW(
							workpieceOriAngles.ConvertToRadians()),
				workpieceInclined = workpieceOriAngles.Phi != 0.0 || workpieceOriAngles.Theta != 0.0 || workpieceOriAngles.Psi != 0.0,
				toolOrientationMatrix = 
						TransformMatrix.GetEulerMatrixZVW(
							OriAnglesF.FromVector(P1.ori)),
				toolInclined = P1.ori.X != 0.0 || P1.ori.Y != 0.0,
				tool = P1.tool };
			tp.normalCorrectionMatrix = tp.workpieceOrientationMatrix.RevMultiply(tp.toolOrientationMatrix);

			tp.tool.R *= model.SizeFactor;
			tp.tool.r *= model.SizeFactor;
			// Limits the corner radius to R so that skelRadius = R − r never goes negative.
			if (tp.tool.r > tp.tool.R)
				tp.tool.r = tp.tool.R;

			tp.pos = P0.pos;

			tp.dpos.X = P1.pos.X - P0.pos.X;
			tp.dpos.Y = P1.pos.Y - P0.pos.Y;
			tp.dpos.Z = P1.pos.Z - P0.pos.Z;
			if (tp.toolInclined) tp.dpos = tp.toolOrientationMatrix.ReverseTransform(tp.dpos);
			
			// Reverses the segment when it descends in the tool frame, so dpos.Z is never negative
			// and pos is the lower end. The swept volume is the same either way.
			if (tp.dpos.Z < 0)
			{
				tp.pos = P1.pos;
				tp.dpos.X = -tp.dpos.X;
				tp.dpos.Y = -tp.dpos.Y;
				tp.dpos.Z = -tp.dpos.Z;
			}
			// A horizontal component shorter than epsilon is zeroed. The location functions then
			// see a zero horizontal denominator and keep param at 0 for their horizontal
			// projection.
			if (Math.Sqrt(tp.dpos.X * tp.dpos.X + tp.dpos.Y * tp.dpos.Y) < epsilon)
			{
				tp.dpos.X = 0;
				tp.dpos.Y = 0;
			}

			// approx_err is the golden-section stopping width in segment-parameter units, a tenth
			// of a voxel along the path. For example, VoxelSize 0.004 and len 0.5 give 0.0008. It
			// never drops below epsilon.
			float len = (float)Math.Sqrt(tp.dpos.X * tp.dpos.X + tp.dpos.Y * tp.dpos.Y + tp.dpos.Z * tp.dpos.Z);
			tp.approx_err = len > epsilon ? 1e-1f * model.VoxelSize / len : epsilon;
			if (tp.approx_err < epsilon)
				tp.approx_err = epsilon;
			// critical_cos is 2^−Scale, for example 1/256 at Scale 8. The toroidal function uses
			// it in its near-perpendicular normal test.
			tp.critical_cos = 1 / Math.Pow(2, model.Scale);
			
			if (tp.tool.r == tp.tool.R)
			{
				tp.CutterLocationFunc = Dynamic_3plus2_RadiusMill;
			}
			else
			{
				tp.CutterLocationFunc = Dynamic_3plus2_ToroidalMill;
			}
			
			if (bTestCollision) 
			{
                if (TestCollision(model, tp))
                    return SimulationError.Collision;
            }
            else
			    ProcessVolume(model, tp);
			
			return SimulationError.OK;
		}
		
		#region TURNING
		//----------------------------------------------------------------------
		//
		//                       TURNING
		//
		//----------------------------------------------------------------------
        public SimulationError MakeTurningStep(
            VoxelModel model, CuttingPoint P0, CuttingPoint P1,
            Point3DF workpieceZeroShift, OriAnglesF workpieceOriAngles,
            bool bUse_5D_Optimisation, bool bTestCollision)
        {
            // Turning step: checks the model, tool readiness and that the tool is a turning tool.
            // It then builds the tool's cutting outline as a 2D contour in the plane of radius and
            // Z, swept along the move.
            if (model == null) return SimulationError.ParamError;
            if (!P1.tool_ready) return SimulationError.ToolNotReady;

            if (P1.tool.tool_group != ToolGroupType.TurningTools)
                return SimulationError.WrongToolType;
                
            try
            {
                // Positions and the zero shift are scaled into unit coordinates. Unlike milling,
                // the shift is kept in the descriptor and added to each voxel centre in
                // CuttingToolLocationCalc, not subtracted from the positions.
                P0.pos *= model.SizeFactor;
                P1.pos *= model.SizeFactor;

                ToolpathDescriptor tp = new ToolpathDescriptor
                {
                    workpieceZeroShift = workpieceZeroShift * model.SizeFactor,
                    workpieceOrientationMatrix = TransformMatrix.GetEulerMatrixZVW(workpieceOriAngles.ConvertToRadians()),
                    workpieceInclined = workpieceOriAngles.Phi != 0.0 || workpieceOriAngles.Theta != 0.0 || workpieceOriAngles.Psi != 0.0,
                    toolOrientationMatrix = TransformMatrix.GetEulerMatrixZVW(OriAnglesF.FromVector(P1.ori)),
					toolInclined = false,
					tool = P1.tool };
                // Only R, r, h and e are scaled below; the remaining profile terms used here are
                // directions.
                tp.normalCorrectionMatrix = tp.workpieceOrientationMatrix.RevMultiply(tp.toolOrientationMatrix);
                {
                    tp.tool.R *= model.SizeFactor;
                    tp.tool.r *= model.SizeFactor;
                    tp.tool.h *= model.SizeFactor;
                    tp.tool.e *= model.SizeFactor;

                    // construct contour elements list.
                    float L1 = (float)Math.Sqrt(P1.pos.X * P1.pos.X + P1.pos.Y * P1.pos.Y);
                    float L0 = (float)Math.Sqrt(P0.pos.X * P0.pos.X + P0.pos.Y * P0.pos.Y);

                    List<CuttingContourElement> contour = new List<CuttingContourElement>();
                    ContourElement el;

                    // BASE HOLDER BACK PLANE.
                    el = new ContourElement { type = CuttingContourElementType.Vector, isMotion = false };
                    el.length = 10;
                    el.vector = new Point3DF(-tp.tool.a_cos, 0, -tp.tool.a_sin);
                    el.endPoint = new Point3DF(L0, 0, P0.pos.Z);
                    el.startPoint = el.endPoint - el.vector * el.length;

                    contour.Add(el);

                    Point3DF vect;

                    // BACK HOLDER PLANE ARC.
                    if (tp.tool.R > 0)
                    {
                        ContourElement arc = new ContourElement { type = CuttingContourElementType.Arc };
                        arc.radius = tp.tool.R;
                        contour.Add(arc);
                    }

                    // MAIN HOLDER BACK PLANE.
                    if (tp.tool.h != 0 || tp.tool.e != 0)
                    {
                        // Optional middle plane with direction (h, 0, e)/length and length √(h² +
                        // e²).
                        el.length = (float)Math.Sqrt(tp.tool.h * tp.tool.h + tp.tool.e * tp.tool.e);
                        el.vector = new Point3DF(tp.tool.h / el.length, 0, tp.tool.e / el.length);

                        contour.Add(el);
                    }

                    // diamond form holder ARC.
                    if (contour.Last().type != CuttingContourElementType.Arc && tp.tool.r > 0)
                    {
                        ContourElement arc = new ContourElement { type = CuttingContourElementType.Arc };
                        arc.radius = tp.tool.r;
                        contour.Add(arc);
                    }

                    // main plane.
                    el.length = 10;
                    // Final main plane, 10 long, along (b_cos, 0, b_sin).
                    el.vector = new Point3DF(tp.tool.b_cos, 0, tp.tool.b_sin);
                    contour.Add(el);

                    // Chains the elements head to tail from the back plane's end point. An arc,
                    // built with only type and radius, sits at the joint between its neighbours
                    // until the fillet pass.
                    for (int i = 1; i < contour.Count; i++)
                    {
                        el = contour[i];
                        el.startPoint = contour[i - 1].endPoint;
                        el.endPoint = el.startPoint + el.vector * el.length;
                        contour[i] = el;
                    }

                    // Fillet pass: each arc trims both neighbours by dist = radius / tan(abg/2),
                    // where abg is the angle between the reversed incoming and the outgoing
                    // direction. For two perpendicular planes abg is 90° and tan 45° is 1, so dist
                    // equals the radius. A fillet that does not fit inside either neighbour ends
                    // the step with ToolNotReady.
                    for (int i = 1; i < contour.Count - 1; i++)
                    {
                        if (contour[i].type == CuttingContourElementType.Arc)
                        {
                            ContourElement arc = contour[i];
                            ContourElement vect1 = contour[i - 1];
                            ContourElement vect2 = contour[i + 1];

                            double abg = Math.Acos((float)(-vect1.vector * vect2.vector));
                            float dist = (float)(arc.radius / Math.Tan(abg * 0.5));

                            if (dist <= 0 || dist >= vect1.length || dist >= vect2.length)
                                return SimulationError.ToolNotReady;

                            vect1.length -= dist;
                            vect1.endPoint -= vect1.vector * dist;
                            vect2.length -= dist;
                            vect2.startPoint += vect2.vector * dist;

                            arc.startPoint = vect1.endPoint;
                            arc.endPoint = vect2.startPoint;
                            Point3DF norm = new Point3DF(vect2.vector.Z, 0, -vect2.vector.X);
                            arc.centerPoint = arc.endPoint + norm * arc.radius;

                            contour[i] = arc;
                            contour[i - 1] = vect1;
                            contour[i + 1] = vect2;
                        }
                    }

                    // Перемещение вершины резца в начало координат.
                    if (tp.tool.R > 0)
                    {
                        Point3DF shift = new Point3DF(-(contour[1].centerPoint.X - L0 - contour[1].radius), 0,
                            -(contour[1].centerPoint.Z - P0.pos.Z - contour[1].radius));
                        for (int i = 0; i < contour.Count; i++)
                        {
                            ContourElement item = contour[i];
                            item.startPoint += shift;
                            item.endPoint += shift;
                            item.centerPoint += shift;
                            contour[i] = item;
                        }
                    }

                    //        КОНТУР ЗАГОТОВКИ.
                    vect = new Point3DF(L1 - L0,  0, P1.pos.Z - P0.pos.Z);
                    el.length = (float)Math.Sqrt(vect.X * vect.X + vect.Z * vect.Z);
                    if (el.length > 0)
                    {
                        Point3DF dir = vect / el.length;
                        el.isMotion = true;
                        bool bDir0 = dir.IsClockwiseFrom(contour[0].vector, 2);
                        if (bDir0)
                        {
                            for (int i = 0; i < contour.Count; i++)
                            {
                                ContourElement item = contour[i];
                                item.startPoint += vect;
                                item.endPoint += vect;
                                item.centerPoint += vect;
                                contour[i] = item;
                            }
                        }
                        for (int i = 1; i < contour.Count; i++)
                        {
                            if (contour[i].type == CuttingContourElementType.Vector)
                            {
                                bool bDir1 = dir.IsClockwiseFrom(contour[i].vector, 2);
                                if (bDir1 ^ bDir0)
                                {
                                    el.vector = bDir1 ? dir : -dir;
                                    vect = el.vector * el.length;
                                    // When the flip follows an arc, the arc is split where its
                                    // tangent matches the motion. The first part ends there and a
                                    // copy starting there is inserted, so the motion segment
                                    // leaves the arc tangentially.
                                    if (contour[i - 1].type != CuttingContourElementType.Vector)
                                    {
                                        ContourElement elm, arc = contour[i - 1];
                                        elm = arc;
                                        Point3DF norm = new Point3DF(el.vector.Z, 0, -el.vector.X);
                                        arc.endPoint = arc.centerPoint - norm * arc.radius;
                                        contour[i - 1] = arc;
                                        elm.startPoint = arc.endPoint;
                                        contour.Insert(i, elm);
                                    }
                                    el.startPoint = contour[i - 1].endPoint;
                                    el.endPoint = el.startPoint + vect;
                                    contour.Insert(i, el);
                                    for (int j = i + 1; j < contour.Count; j++)
                                    {
                                        ContourElement c = contour[j];
                                        c.startPoint += vect;
                                        c.endPoint += vect;
                                        c.centerPoint += vect;
                                        contour[j] = c;
                                    }
                                }
                                bDir0 = bDir1;
                            }
                        }
                    }
                    // The finished contour is stored for CuttingToolLocationCalc, which becomes
                    // the brick test for both collision testing and cutting.
                    tp.contour = contour.ToArray();
                  
                    tp.CutterLocationFunc = CuttingToolLocationCalc;
                    if (bTestCollision)
                    {
                        if (TestCollision(model, tp))
                            return SimulationError.Collision;
                        return SimulationError.OK;
                    }
                    ProcessVolume(model, tp);
                }
            }
            catch (OutOfMemoryException ex)
            {
                return SimulationError.OutOfMemory;
            }
            catch
            {
                return SimulationError.GenericException;
            }

            return SimulationError.OK;
        }
        
        private VoxelNormalData CuttingToolLocationCalc(ToolpathDescriptor tp, Point3DF center, float voxel_r)
		{
            // Signed distance from a voxel centre to the turning contour. The point is rotated and
            // shifted into the machine frame and reduced to (r, Z), where r is its distance from
            // the Z axis. cleanview is true while the point lies past the end of the previous
            // straight element, in the gap where a corner or joint is nearest.
            VoxelNormalData vnd = new VoxelNormalData { cutter_distance = 1e+6f };

            if (tp.workpieceInclined)
                center = tp.workpieceOrientationMatrix.Transform(center);

            center.X += tp.workpieceZeroShift.X;
            center.Y += tp.workpieceZeroShift.Y;
            center.Z += tp.workpieceZeroShift.Z;

            float r = (float)Math.Sqrt(center.X * center.X + center.Y * center.Y);
            ContourElement el;
            int idx = 0;
            int count = tp.contour.Length;
            int i = 1;
            Point3DF vect;
            float t;
            bool cleanview = true;

            // Element 0, the back plane, is handled as a ray ending at its end point, and t is the
            // projection backwards along it. On its positive side (cross product ≥ 0) the distance
            // is final and the walk is skipped. On the other side it becomes a negative candidate.
            el = tp.contour[0];
            float DR = r - el.endPoint.X;
            float DZ = center.Z - el.endPoint.Z;
            t = -el.vector.X * DR - el.vector.Z * DZ;	// скалярное произведение
            if (t >= 0)
            {
                cleanview = false;
                float eq0 = DR * DR + DZ * DZ - t * t;
                if (DZ * el.vector.X - el.vector.Z * DR >= 0)
                {
                    vnd.cutter_distance = eq0 > 0 ? (float)Math.Sqrt(eq0) : 0;
                    i = count;
                }
                else
                {
                    vnd.cutter_distance = eq0 > 0 ? -(float)Math.Sqrt(eq0) : 0;
                }
            }

            while (i < count)
            {
                el = tp.contour[i];
                // For a straight element, t is the projection of the point from its start. A point
                // past the element's end (t > length) sets cleanview for the next element.
                if (el.type != CuttingContourElementType.Arc)
                {
                    DR = r - el.startPoint.X;
                    DZ = center.Z - el.startPoint.Z;
                    t = el.vector.X * DR + el.vector.Z * DZ;	// скалярное произведение
                    if (t <= el.length)
                    {
                        // Before the start of an element and inside a gap: if an arc precedes it,
                        // the distance to the arc's circle is used. A positive value ends the
                        // walk; a negative one is kept if it is nearer zero. Without an arc, the
                        // distance to the start point is final.
                        if (t < 0)
                        {
                            if (cleanview)
                            {
                                if (tp.contour[i - 1].type == CuttingContourElementType.Arc)
                                {
                                    DR = r - tp.contour[i - 1].centerPoint.X;
                                    DZ = center.Z - tp.contour[i - 1].centerPoint.Z;
                                    float dist = (float)Math.Sqrt(DR * DR + DZ * DZ) - tp.contour[i - 1].radius;
                                    if (dist < 0)
                                    {
                                        if (vnd.cutter_distance > 0 || dist > vnd.cutter_distance)
                                        {
                                            vnd.cutter_distance = dist;
                                            idx = i - 1;
                                        }
                                    }
                                    else
                                    {
                                        vnd.cutter_distance = dist;
                                        idx = i - 1;
                                        break;
                                    }
                                }
                                else
                                {
                                    vnd.cutter_distance = (float)Math.Sqrt(DR * DR + DZ * DZ);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // The point projects onto the element, and eq0 is its squared
                            // perpendicular distance; the cross-product sign picks the side. The
                            // positive side ends the walk. The negative side gives a candidate
                            // kept when nearer zero, and while the candidate is still the initial
                            // 1e6, any negative value replaces it.
                            float eq0 = DR * DR + DZ * DZ - t * t;
                            if (DZ * el.vector.X - el.vector.Z * DR >= 0)
                            {
                                vnd.cutter_distance = eq0 > 0 ? (float)Math.Sqrt(eq0) : 0;
                                idx = i;
                                break;
                            }
                            else
                            {
                                eq0 = eq0 > 0 ? -(float)Math.Sqrt(eq0) : 0;
                                if (vnd.cutter_distance > 0 || eq0 > vnd.cutter_distance)
                                {
                                    vnd.cutter_distance = eq0;
                                    idx = i;
                                }
                            }
                        }
                        cleanview = false;
                    }
                    else
                        cleanview = true;
                }
                i++;
            }

            // A normal is computed only for points within voxel_r of the contour; further away, +Z
            // is returned as a placeholder. idx names the element that gave the distance.
            if (vnd.cutter_distance <= voxel_r && vnd.cutter_distance >= -voxel_r)
            {
                vect = tp.contour[idx].vector;
                // For an arc, the direction is the radius vector from the centre turned a quarter
                // turn. When the point sits exactly on the centre, the arc's end point is used
                // instead.
                if (tp.contour[idx].type == CuttingContourElementType.Arc)
                {
                    vect.X = center.Z - tp.contour[idx].centerPoint.Z;
                    vect.Z = tp.contour[idx].centerPoint.X - r;
                    if (vect.X == 0 && vect.Z == 0)
                    {
                        vect.X = center.Z - tp.contour[idx].endPoint.Z;
                        vect.Z = tp.contour[idx].endPoint.X - r;
                    }
                }
                else if (!tp.contour[idx].isMotion)
                {
                    // For a fixed tool plane, a motion segment whose start or end lies within
                    // 2·voxel_r of the point supplies the direction instead. voxel_r is squared
                    // and multiplied by 4 so it compares with squared distances; for example, 0.01
                    // gives 0.0004.
                    voxel_r *= voxel_r * 4f;
                    for (i = 1; i < count - 1; i++)
                    {
                        el = tp.contour[i];
                        if (el.isMotion)
                        {
                            DR = el.startPoint.X - r;
                            DZ = el.startPoint.Z - center.Z;
                            if (DR * DR + DZ * DZ < voxel_r)
                            {
                                vect = tp.contour[i].vector;
                                break;
                            }
                            DR = el.endPoint.X - r;
                            DZ = el.endPoint.Z - center.Z;
                            if (DR * DR + DZ * DZ < voxel_r)
                            {
                                vect = tp.contour[i].vector;
                                break;
                            }
                        }
                    }
                }

                // Turns the 2D direction (vect.X radial, vect.Z axial) into a 3D normal. A radial
                // direction gives ±Z. Otherwise the horizontal part is ±(X, Y) of the point, with
                // length r, and Z = ∓r·vect.X/vect.Z. That makes the normal perpendicular to the
                // direction: −r·vx + r·vx = 0.
                if (vect.Z > -epsilon && vect.Z < epsilon)
                {
                    vnd.normal.X = 0;
                    vnd.normal.Y = 0;
                    vnd.normal.Z = vect.X > 0 ? -1 : 1;
                }
                else if (vect.Z < 0)
                {
                    vnd.normal.X = -center.X;
                    vnd.normal.Y = -center.Y;
                    vnd.normal.Z = r * vect.X / vect.Z;
                }
                else
                {
                    vnd.normal.X = center.X;
                    vnd.normal.Y = center.Y;
                    vnd.normal.Z = -r * vect.X / vect.Z;
                }
            }
            else
            {
                vnd.normal.X = 0;
                vnd.normal.Y = 0;
                vnd.normal.Z = 1;
            }

            return vnd;
		}
		
		#endregion
		
	}
}
