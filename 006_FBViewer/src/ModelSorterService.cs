/*
 * Orders the model's function blocks by signal flow and writes each block's position into its
 * ZOrder. After Init, SortModelObjects builds a directed graph of the non-CONNECT objects from the
 * storage's connections. It splits that graph into connected pieces, orders the pieces by their
 * top-left block, and processes them in parallel. Within each piece, strongly connected components
 * are condensed, weighted by depth from the sources, and the blocks are sorted by weight, then Y,
 * then X. The positions in each piece are then offset by the sizes of earlier pieces, so every
 * number is unique across the model, and the counts are returned in ModelSorterStatistics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace FBViewer
{
	/// <summary>
	/// One block in the dependency graph. weight is reused in stages: first the depth of its strong
	/// component, then its position within its connected piece, then its global order. component is
	/// the 1-based number of its connected piece. pre and id are scratch visit and strong-component
	/// numbers, where -1 means not yet set during that search.
	/// </summary>
	internal class GraphVertex
	{
		public FBComponents.SoftPLCObject block = null;
		public List<GraphVertex> ascendants = null;
		public List<GraphVertex> descendants = null;
		public int weight = 0;
		public int component = 0;

		public int pre = 0;
		public int id = 0;

		public GraphVertex()
		{
			ascendants = new List<GraphVertex>();
			descendants = new List<GraphVertex>();
		}
	}

	/// <summary>
	/// One strongly connected component of a piece. The new fields hide the base ones, so id,
	/// weight and the edge lists read through a CondensedGraphVertex reference are separate from
	/// those of the blocks it holds in graph.
	/// </summary>
	internal class CondensedGraphVertex : GraphVertex
	{
		public List<GraphVertex> graph = null;
		public new List<CondensedGraphVertex> ascendants = null;
		public new List<CondensedGraphVertex> descendants = null;

		public new int id = 0;
		public new int weight = 0;

		public CondensedGraphVertex()
		{
			graph = new List<GraphVertex>();
			ascendants = new List<CondensedGraphVertex>();
			descendants = new List<CondensedGraphVertex>();
		}
	}
	/// <summary>
	/// top and left start at int.MaxValue so the first block's Y and X always replace them, which
	/// leaves the smallest coordinates found in the piece.
	/// </summary>
	internal class GraphComponent
	{
		public int top = int.MaxValue;
		public int left = int.MaxValue;
		public int component = 0;
		public List<GraphVertex> graph;

		public GraphComponent()
		{
			graph = new List<GraphVertex>();
		}
	}
	public class ModelSorterStatistics
	{
		public bool result = false;
		public int blocks = 0;
		public int components = 0;
		public int strongComponents = 0;
	}
	public class ModelSorterService
	{
		private List<GraphVertex> graph = null;
		private List<GraphComponent> components = null;
		/// <summary>
		/// Maps each model object to its vertex so both ends of a connection can be resolved;
		/// Hashtable.Add throws if the same object is added twice.
		/// </summary>
		private Hashtable modelToVertex = null;
		private ModelStorageHandler _modelStorage = null;

		private ModelSorterStatistics statistics = null;

		/// <summary>
		/// Must run before SortModelObjects, which reads the storage and statistics set here.
		/// statistics is created only here and is reused by later sorts.
		/// </summary>
		public void Init(ModelStorageHandler modelStorage)
		{
			_modelStorage = modelStorage;

			graph = new List<GraphVertex>();
			components = new List<GraphComponent>();
			modelToVertex = new Hashtable();
			
			statistics = new ModelSorterStatistics();
		}

		/// <summary>
		/// Builds the graph in two passes: all vertices first, so the second pass can look up both
		/// ends of every connection. A connection whose output side is this block makes the
		/// input-side block a descendant, and the reverse makes an ascendant. The Contains checks
		/// drop repeated links.
		/// </summary>
		private void CreateGraphFromModel()
		{
			graph = new List<GraphVertex>();
			modelToVertex = new Hashtable();

			foreach (FBComponents.SoftPLCObjectGraph objectGraph in _modelStorage.GetListPlcObjectsGraph())
			{
				if (objectGraph.ModelPlcObject.TypeObjectPLC != FBComponents.SoftPLCObjectType.CONNECT)
				{
					GraphVertex vertex = new GraphVertex();
					vertex.block = objectGraph.ModelPlcObject;
					vertex.ascendants = new List<GraphVertex>();
					vertex.descendants = new List<GraphVertex>();
					vertex.weight = 0;

					graph.Add(vertex);
					modelToVertex.Add(vertex.block, vertex);
				}
			}

			foreach (GraphVertex vertex in graph)
			{
				List<FBComponents.Connection> blockConnections = _modelStorage.GetBlockConnections(vertex.block.ID);
				foreach (FBComponents.Connection connection in blockConnections)
				{
					if (connection.OutputBlockIndex == vertex.block.ID)
					{
						FBComponents.BlockGraph bg = _modelStorage.GetBlockByIndex(connection.InputBlockIndex);
						GraphVertex descendant = (GraphVertex)modelToVertex[bg.ModelPlcObject];

						if (!vertex.descendants.Contains(descendant))
							vertex.descendants.Add(descendant);
					}
					if (connection.InputBlockIndex == vertex.block.ID)
					{
						FBComponents.BlockGraph bg = _modelStorage.GetBlockByIndex(connection.OutputBlockIndex);
						GraphVertex ascendant = (GraphVertex)modelToVertex[bg.ModelPlcObject];

						if (!vertex.ascendants.Contains(ascendant))
							vertex.ascendants.Add(ascendant);
					}
				}
			}

			statistics.blocks = graph.Count;
		}
		/// <summary>
		/// Labels connected pieces with an iterative depth-first walk that follows edges in both
		/// directions, so edge direction is ignored. A vertex stays on the stack while it still
		/// pushes unlabelled neighbours and is popped only when a pass finds none. Vertices already
		/// labelled are skipped at the top, so each piece is walked from its first vertex in graph
		/// order.
		/// </summary>
		private void FindConnectedComponents()
		{
			int currentCompNr = 0;

			graph.ForEach((GraphVertex vertex) =>
			{
				if (vertex.component > 0)
					return;

				Stack<GraphVertex> s = new Stack<GraphVertex>();

				s.Push(vertex);
				GraphVertex v = vertex;
				v.component = ++currentCompNr;

				while (s.Count > 0)
				{
					v = s.Peek();

					Boolean cc = false;
					v.descendants.ForEach((GraphVertex top) =>
					{
						// Any label other than the current one means the vertex has not been
						// reached in this walk. A label from an earlier piece cannot occur here,
						// because that earlier walk already labelled all of its neighbours.
						if (top.component <= 0 || top.component != currentCompNr)
						{
							top.component = currentCompNr;
							s.Push(top);
							cc = true;
						}
					});
					v.ascendants.ForEach((GraphVertex top) =>
					{
						if (top.component <= 0 || top.component != currentCompNr)
						{
							top.component = currentCompNr;
							s.Push(top);
							cc = true;
						}
					});

					if (!cc) s.Pop();
				}
			});

			// Pieces are bucketed by their provisional numbers, which start at 1, hence the index
			// of component minus one.
			components = new List<GraphComponent>(currentCompNr);
			for (int i = 1; i <= currentCompNr; i++)
			{
				GraphComponent c = new GraphComponent();
				c.component = i;
				components.Add(c);
			}

			graph.ForEach((GraphVertex vertex) =>
			{
				GraphComponent c = components[vertex.component - 1];
				c.graph.Add(vertex);
				FBComponents.Block block = ((FBComponents.Block)vertex.block);
				if (block.YBlock < c.top) c.top = block.YBlock;
				if (block.XBlock < c.left) c.left = block.XBlock;
			});

			// Pieces are ordered by their topmost block, ties broken by the leftmost, and then
			// renumbered so component numbers follow this order; SortModelObjects uses this order
			// when offsetting positions.
			components.Sort((GraphComponent c1, GraphComponent c2) =>
			{
				return c1.top != c2.top ? c1.top.CompareTo(c2.top) : c1.left.CompareTo(c2.left); 
			});
			for (int i = 0; i < components.Count; i++)
			{
				components[i].component = i + 1;
				components[i].graph.ForEach((GraphVertex v) =>
				{
					v.component = i + 1;
				});
			}

			statistics.components = components.Count;
		}
		/// <summary>
		/// Path-based strong-component search over descendant edges only, limited to one piece. pre
		/// is the visit number and id the component number, and both start at -1. S holds visited
		/// vertices not yet assigned to a component, and path holds the candidate component roots.
		/// Recursion depth can reach the number of blocks in the piece.
		/// </summary>
		private int FindStroglyConnectedComponents(GraphComponent component)
		{
			Stack<GraphVertex> S = new Stack<GraphVertex>();
			Stack<GraphVertex> path = new Stack<GraphVertex>();
			int cnt = 0, scnt = 0;

			Action<GraphVertex> scR = null;
			scR = (GraphVertex w) =>
			{
				GraphVertex v = w;
				v.pre = cnt++;
				S.Push(w);
				path.Push(w);
				w.descendants.ForEach((GraphVertex t) =>
				{
					if (t.pre == -1)
						scR(t);
					else if (t.id == -1)
					{
						while (path.Peek().pre > t.pre)
							path.Pop();
					}
				});
				// w is still the top root, so every vertex on S from the top down to and including
				// w forms one component and gets the next number.
				if (path.Peek() == w)
				{
					path.Pop();

					GraphVertex x;
					do
					{
						x = S.Peek();
						S.Pop();
						x.id = scnt;
					} while (x != w);
					scnt++;
				}
			};

			component.graph.ForEach((GraphVertex vertex) =>
			{
				vertex.id = -1;
				vertex.pre = -1;
			});

			component.graph.ForEach((GraphVertex vertex) =>
			{
				if (vertex.pre == -1)
					scR(vertex);
			});


			// Returns the number of components. Their ids run from 0 to this count minus one, and
			// ProcessComponent uses them directly as list indices.
			return scnt;
		}

		/// <summary>
		/// Gives each condensed vertex a depth weight by walking from every vertex that has no
		/// ascendants. The walk steps into a descendant only if its weight is not above the current
		/// one and it is not already on the path; that descendant then gets the current weight plus
		/// one. A vertex with no descendants gets int.MaxValue instead, so it sorts last and is
		/// never stepped into again. Example, a chain A to B to C: A gets 1, B gets 2, C gets
		/// int.MaxValue.
		/// </summary>
		private void SortCondensedGraph(List<CondensedGraphVertex> condensedGraph)
		{
			List<CondensedGraphVertex> inputs = new List<CondensedGraphVertex>();
			List<CondensedGraphVertex> outputs = new List<CondensedGraphVertex>();

			condensedGraph.ForEach((CondensedGraphVertex vertex) =>
			{
				if (vertex.ascendants.Count < 1)
					inputs.Add(vertex);
				if (vertex.descendants.Count < 1)
					outputs.Add(vertex);
			});

			inputs.ForEach((CondensedGraphVertex inputVertex) =>
			{
				Stack<CondensedGraphVertex> stack = new Stack<CondensedGraphVertex>();
				stack.Push(inputVertex);

				CondensedGraphVertex node = inputVertex;
				// An input's weight is set to 1 each time a walk starts from it, so a vertex that
				// is both an input and an output ends with weight 1.
				node.weight = 1;
				while (stack.Count > 0)
				{
					node = stack.Peek();

					CondensedGraphVertex nextNode = null;
					node.descendants.ForEach((CondensedGraphVertex vertex) =>
					{
						// Only a neighbour with a smaller or equal weight that is not on the current
						// path is followed, so depth only grows. The last such neighbour in the list
						// wins.
						if ((vertex.weight <= node.weight) && !stack.Contains(vertex))
							nextNode = vertex;
					});
					if (nextNode != null)
					{
						if (outputs.Contains(nextNode))
							nextNode.weight = int.MaxValue;
						else if (nextNode.weight <= node.weight)
							nextNode.weight = node.weight + 1;
						stack.Push(nextNode);
					}
					else
						stack.Pop();
				}
			});
		}

		/// <summary>
		/// Orders one connected piece and runs in parallel with the other pieces. Apart from the
		/// shared statistics counter, it touches only vertices of its own piece, because every
		/// neighbour of a vertex lies in the same piece.
		/// </summary>
		private void ProcessComponent(GraphComponent component)
		{
			int numStrongComponents = FindStroglyConnectedComponents(component);
			List<CondensedGraphVertex> condensedGraph = new List<CondensedGraphVertex>();
			for (int i = 0; i < numStrongComponents; i++)
			{
				CondensedGraphVertex v = new CondensedGraphVertex();
				v.id = i;
				condensedGraph.Add(v);
			}

			// Each block goes into the condensed vertex numbered by its id. Edges between
			// different components become condensed edges, while edges inside a component are
			// dropped and repeated edges skipped, so the condensed graph has no cycles.
			component.graph.ForEach((GraphVertex vertex) =>
			{
				int condensedGraphVertexId = vertex.id;

				condensedGraph[condensedGraphVertexId].graph.Add(vertex);
				vertex.ascendants.ForEach((GraphVertex item) =>
				{
					if (item.id != condensedGraphVertexId && !condensedGraph[condensedGraphVertexId].ascendants.Contains(condensedGraph[item.id]))
						condensedGraph[condensedGraphVertexId].ascendants.Add(condensedGraph[item.id]);
				});
				vertex.descendants.ForEach((GraphVertex item) =>
				{
					if (item.id != condensedGraphVertexId && !condensedGraph[condensedGraphVertexId].descendants.Contains(condensedGraph[item.id]))
						condensedGraph[condensedGraphVertexId].descendants.Add(condensedGraph[item.id]);
				});
			});

			SortCondensedGraph(condensedGraph);
			condensedGraph.ForEach((CondensedGraphVertex vertex) =>
			{
				// Counts only components with more than one block; Interlocked is needed because
				// pieces are processed on several threads.
				if (vertex.graph.Count > 1)
					Interlocked.Increment(ref statistics.strongComponents);
				vertex.graph.ForEach((GraphVertex v) =>
				{
					v.weight = vertex.weight;
				});
			});

			// Blocks with the same weight, such as all blocks of one cycle, are ordered by Y and
			// then by X.
			component.graph.Sort((GraphVertex v1, GraphVertex v2) =>
			{
				if (v1.weight == v2.weight)
				{
					FBComponents.Block b1 = (FBComponents.Block)v1.block;
					FBComponents.Block b2 = (FBComponents.Block)v2.block;
					if (b1.YBlock == b2.YBlock)
						return b1.XBlock.CompareTo(b2.XBlock);
					else
						return b1.YBlock.CompareTo(b2.YBlock);
				}
				else
					return v1.weight.CompareTo(v2.weight);
			});

			// Replaces weights with 0-based positions in the sorted list, which SortModelObjects
			// later offsets.
			int index = 0;
			component.graph.ForEach((GraphVertex vertex) =>
			{
				vertex.weight = index++;
			});
		}


		/// <summary>
		/// Public entry point. The steps must run in this order, because each one uses the fields
		/// the previous step fills.
		/// </summary>
		public ModelSorterStatistics SortModelObjects()
		{
			CreateGraphFromModel();
			FindConnectedComponents();

			System.Threading.Tasks.Parallel.ForEach(components, (GraphComponent component) =>
			{
				ProcessComponent(component);
			});

			// Offsets each piece's positions by the total block count of the earlier pieces.
			// Example: pieces of 3 and 2 blocks get positions 0 to 2 and 3 to 4.
			int index = 0;
			components.ForEach((GraphComponent component) =>
			{
				component.graph.ForEach((GraphVertex vertex) =>
				{
					vertex.weight += index;
				});
				index += component.graph.Count;
			});

			// The cast requires every non-CONNECT object to be an FBComponents.Block, the same
			// assumption the earlier casts make.
			graph.ForEach((GraphVertex vertex) =>
			{
				((FBComponents.Block)vertex.block).ZOrder = vertex.weight;
			});

			statistics.result = true;

			return statistics;
		}
	}
}
