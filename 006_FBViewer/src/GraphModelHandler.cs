/*
 * Mediates between a viewer surface and a ModelStorageHandler for a function-block diagram. It
 * caches block, connection and object graph lists from the storage handler, and tracks selection
 * as lists of model IDs kept in step with each graph's Selected flag. It also tracks hover state
 * (ActiveBlock, ActiveRegion and the hovered input and output contacts) and the one connection
 * picked for editing. Mouse coordinates arrive in scaled screen pixels and are turned into
 * unscaled model coordinates with scaleFactor before they are written into the model. Every change
 * redraws the affected graphs with scaleFactor and componentsSettings, then raises NeedInvalidate
 * so the host repaints, and raises ChangeSelectedPlcObjects when selection changes. Reattaching a
 * connection end is a sequence: StartChangeContact, then hover updates through
 * CheckAllContactMouseEnter and SetConnectionChangeContact, then ChangeConnectionContact on
 * release.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FBComponents;
using FBComponents.View;
using EvvaVo;

namespace FBViewer
{
    public class GraphModelHandler
    {
        
        /// <summary>
        /// Source of every list and every lookup by ID, index or z-order used below; the lists held
        /// in this class are copies of its return values taken by UpdateLists.
        /// </summary>
        private ModelStorageHandler plcModelHandler;
        private FBComponentsSettings componentsSettings;
        /// <summary>
        /// Indexed by object ID in CheckBlockForAllConnections and ResetInputContact, so those
        /// paths assume an ID equals the object's position in the storage list.
        /// </summary>
        private List<SoftPLCObjectGraph> listPlcObjects;
        private List<BlockGraph> listFBBlocks = new List<BlockGraph>();
        /// <summary>
        /// Paint order supplied through SetFBBlocksByZOrder; while it is null, block hit testing
        /// falls back to listFBBlocks.
        /// </summary>
        private List<BlockGraph> listFBBlocksByZorder = null;
        private List<ConnectionGraph> listConnections = new List<ConnectionGraph>();
        /// <summary>
        /// Model IDs of selected blocks. ChangeSelectStateBlock returns early on a redundant select
        /// or deselect, so an ID is never added twice through that path.
        /// </summary>
        private List<int> listIndexSelectedBlocks = new List<int>();
        private List<int> listIndexSelectedConnections = new List<int>();
        /// <summary>
        /// Region IDs, kept by ChangeSelectStateRegion with the same no-duplicate early returns as
        /// the block list.
        /// </summary>
        private List<int> listIndexSelectedRegions = new List<int>();
        private GridGraph _gridGraph = new GridGraph();

        public int scalePercent;
        /// <summary>
        /// Multiplier from model coordinates to screen pixels; 1 means 100 percent. Model values
        /// are multiplied by it for drawing and hit tests, and mouse values are divided by it
        /// before they are stored.
        /// </summary>
        public double scaleFactor;
        /// <summary>
        /// The connection being edited. Most edit methods below dereference it without a null
        /// check, so the caller must have picked a connection first through CheckConnectionSelect
        /// or UpdateConnectionSelect.
        /// </summary>
        private ConnectionGraph connectionSelect = null;
        /// <summary>
        /// Set by DeactivateConnectionSelect so that the next CheckConnectionSelect can move on to
        /// the next connection under the same click point.
        /// </summary>
        private ConnectionGraph prevConnectionSelect = null;
        /// <summary>
        /// Hovered input contact, with its block ID and contact index in the next two fields;
        /// CheckAllInputs sets them and clears the contact when the mouse leaves.
        /// </summary>
        public ContactGraph contactInputSelect;
        public int idBlockInput;
        public int idContactBlockInput;
        public ContactGraph contactOutputSelect;
        public int idBlockOutput;
        public int idContactBlockOutput;
        /// <summary>
        /// The six contactLast fields hold the contact and indices that the dragged connection end
        /// had when StartChangeContact ran, so ChangeConnectionContact can restore them.
        /// </summary>
        private ContactGraph contactLastInputSelect;
        private int idLastBlockInput;
        private int idLastContactBlockInput;
        private ContactGraph contactLastOutputSelect;
        private int idLastBlockOutput;
        private int idLastContactBlockOutput;
        /// <summary>
        /// End points saved by StartChangeContact and written back by ReturnToInitPoint when a drag
        /// is cancelled.
        /// </summary>
        private Point startPoint;
        private Point endPoint;

        /// <summary>
        /// Block under the mouse, set and cleared by CheckAllBlockMouseEnter; it is not the same as
        /// a selected block.
        /// </summary>
        public BlockGraph ActiveBlock;
        public RegionGraph ActiveRegion;
        private int idBlockMouseEnter;
        /// <summary>
        /// Rebuilt on each UpdateListVisibleBlocks call from the blocks whose scaled rectangle
        /// meets the screen rectangle.
        /// </summary>
        public List<BlockGraph> VisibleBlocks = new List<BlockGraph>();
        private TypeFBDocument typeFbDocument;

        public FBComponentsSettings ComponentsSettings => componentsSettings;

        /// <summary>
        /// Starts at 100 percent with a factor of 1. UpdateLists runs before the settings are
        /// stored, which is possible because it reads only the storage handler.
        /// </summary>
        public GraphModelHandler(
            ModelStorageHandler modelHandler, 
            FBComponentsSettings componentsSettings,
            TypeFBDocument typeFbDocument)
        {
            plcModelHandler = modelHandler;
            UpdateLists();
            this.componentsSettings = componentsSettings;
            this.typeFbDocument = typeFbDocument;
            scalePercent = 100;
            scaleFactor = 1;
        }

        /// <summary>
        /// Replaces the three cached lists with the storage handler's current ones. Many methods
        /// iterate these caches while others read the storage directly, so this must run after
        /// objects are added or removed.
        /// </summary>
        public void UpdateLists()
        {
            listPlcObjects = plcModelHandler.GetListPlcObjectsGraph();
            listFBBlocks = plcModelHandler.GetListFbBlocks();
            listConnections = plcModelHandler.GetListConnections();
        }

        /// <summary>
        /// x and y are the current mouse point and startX and startY the drag origin, both in
        /// screen pixels. Each selected region moves itself, then the blocks inside every moved
        /// region are passed in one batch to MoveSelectedObjects so connection bends are shifted
        /// with them.
        /// </summary>
        public void MoveSelectedRegion(int x, int y, int startX, int startY, bool moveSelectedObjects = true)
        {
            List<RegionGraph> listRegions = plcModelHandler.GetListRegions();
            bool needMoveSelectedObjects = false;
            List<BlockGraph> blocksToMove = new List<BlockGraph>();
            foreach (var region in listRegions)
            {
                if (region.Selected)
                {
                    // Region contents are captured on the first move of a drag and reused until
                    // ClearBlocksInRegions resets them, so blocks the region slides over during
                    // the drag are not picked up.
                    if (region.Blocks == null)
                        region.Blocks = GetBlocksOfRegion(region.Contour);
                    // Move reports whether the region's position actually changed; a move below
                    // the snapping step leaves the region and its blocks in place.
                    bool isMove = region.Move(x, y, startX, startY, scaleFactor);
                    if (isMove)
                    {
                        region.Draw(scaleFactor, componentsSettings);
                        // Contained blocks of every moving region are gathered and moved once. If
                        // moveSelectedObjects is false, they move only when none of them is
                        // selected, so keyboard steps do not move selected blocks twice.
                        if (moveSelectedObjects ||  region.Blocks.All(bg => bg.Selected == false))
                        {
                            blocksToMove.AddRange(region.Blocks);
                            needMoveSelectedObjects = true;
                        }
                    }
                }
            }
            // When no region moved, nothing is passed on, so selected blocks outside regions are
            // not moved by this call.
            if (needMoveSelectedObjects)
                MoveSelectedObjects(x, y, startX, startY, blocksToMove);
            raiseInvalidate();
        }

        /// <summary>
        /// Drops the cached block lists so the next drag of each region measures its contents
        /// again; the caller is expected to run this when a drag ends.
        /// </summary>
        public void ClearBlocksInRegions()
        {
            foreach (var region in plcModelHandler.GetListRegions())
            {
                region.Blocks?.Clear();
                region.Blocks = null;
            }
        }

        /// <summary>
        /// Rectangle.Contains(Rectangle) needs full containment, so a block that only overlaps the
        /// contour edge is left out. Both rectangles are used as stored, without scaling.
        /// </summary>
        public List<BlockGraph> GetBlocksOfRegion(Rectangle region)
        {
            List<BlockGraph> blocks = new List<BlockGraph>();
            foreach (var block in listFBBlocks)
            {
                if(region.Contains(block.ContourRect))
                    blocks.Add(block);
            }

            return blocks;
        }

        /// <summary>
        /// Each block in listFBBlocks is tested once, so a block that is both selected and inside a
        /// moved region moves only one time. x - startX and y - startY form the drag delta, for
        /// example 30 and 0 for a drag from (100,100) to (130,100).
        /// </summary>
        public void MoveSelectedObjects(int x, int y, int startX, int startY, List<BlockGraph> blocksInRegion = null)
        {
            for (int i = 0; i < listFBBlocks.Count; i++)
            {
                // blocksInRegion.Contains is a linear search, so this test costs blocks times
                // region blocks per call.
                if (listFBBlocks[i].Selected || (blocksInRegion != null && blocksInRegion.Contains(listFBBlocks[i])))
                {
                    BlockGraph block = listFBBlocks[i];
                    bool isMove = block.Move(x, y, startX, startY, scaleFactor);
                    // Connection ends are refreshed even when Move reports no change, so links
                    // stay attached to contacts after a redraw.
                    UpdateConnectionsPointsToBlock(block);
                    if (isMove)
                    {
                        block.Draw(scaleFactor, componentsSettings);
                        // Shifts the bend points of links to other moving blocks, then ends are
                        // refreshed again because the shift does not touch end points.
                        MoveSelectedConnection(block, x - startX, y - startY, blocksInRegion);
                        UpdateConnectionsPointsToBlock(block);
                    }
                }
            }

            raiseInvalidate();
        }

        /// <summary>
        /// For a connection whose output end is this block, the block at its input end is found; if
        /// that block is also moving (selected or inside the moved region), the interior bend
        /// points shift by the drag delta. The first and last points are skipped because they
        /// follow the contacts through UpdateConnectionsPointsToBlock.
        /// </summary>
        private void MoveSelectedConnection(BlockGraph block, int dX, int dY, List<BlockGraph> blocksInRegion)
        {
            var connectionsBlock = plcModelHandler.GetBlockConnections(block.Model.ID);
            BlockGraph thatBlock = null;
            
            foreach (var connection in connectionsBlock)
            {
                if (block.Model.ID == connection.OutputBlockIndex)
                {
                    thatBlock = plcModelHandler.GetBlockByIndex(connection.InputBlockIndex);
                }

                if ((thatBlock != null && thatBlock.Selected) ||  (blocksInRegion != null && blocksInRegion.Contains(thatBlock)))
                {
                    // The delta is cut down to whole grid steps of 10 screen pixels times the
                    // scale, then divided back into model units. At scale 1.5 with dX 37: the step
                    // is 15, temp is 30, and each bend moves 30 / 1.5 = 20 model units. Integer
                    // division truncates toward zero, so dX -37 gives -30.
                    int oneStepAtX = (int) (10 * scaleFactor);
                    int temp = (dX / oneStepAtX) * oneStepAtX;
                    int tempY = (dY / oneStepAtX) * oneStepAtX;
                    for (int i = 1; i < connection.BreakPoints.Count - 1; i++)
                    {
                        connection.BreakPoints[i] = new Point(
                            connection.BreakPoints[i].X + (int) (temp / scaleFactor),
                            connection.BreakPoints[i].Y + (int) (tempY / scaleFactor));
                    }
                    // Reset so the next connection does not reuse this block.
                    thatBlock = null;
                }
            }
        }

        /// <summary>
        /// Turns each two-point connection of the block into a four-point line by inserting two
        /// points at the middle x, so the end at this block can sit at height y. For points (0,10)
        /// and (100,40) with this block at the output end and y 20, the middle x is 50 and the list
        /// becomes (0,10),(50,20),(50,40),(100,40).
        /// </summary>
        private void AddBreakPointsToStraghtConnection(BlockGraph block, int y)
        {
            var connections = plcModelHandler.GetBlockConnections(block.Model.ID);
            foreach (var connection in connections)
            {
                if (connection.BreakPoints.Count == 2)
                {
                    int x = (connection.BreakPoints[0].X + connection.BreakPoints[1].X) / 2;
                    Point point1 = new Point(0, 0);
                    Point point2 = new Point(0, 0);
                    if (block.Model.ID == connection.OutputBlockIndex)
                    {
                        if (y != connection.BreakPoints[0].Y)
                        {
                            point1 = new Point(x, y);
                            point2 = new Point(x, connection.BreakPoints[1].Y);
                        }
                    }

                    if (block.Model.ID == connection.InputBlockIndex)
                    {
                        if (y != connection.BreakPoints[1].Y)
                        {
                            point1 = new Point(x, connection.BreakPoints[0].Y);
                            point2 = new Point(x, y);
                        }
                    }

                    // Index 1 is filled first, then index 2, so the pair lands between the
                    // original ends in order.
                    connection.BreakPoints.Insert(1, point1);
                    connection.BreakPoints.Insert(2, point2);
                }
            }
        }
        
        /// <summary>
        /// The block is drawn first so its contacts' Left and Top hold current scaled pixel
        /// positions. Each connection ending at the block then gets that contact position divided
        /// back into model units, as EndPoint for an input end or StartPoint for an output end, and
        /// is redrawn.
        /// </summary>
        public void UpdateConnectionsPointsToBlock(BlockGraph blockGraph)
        {
            blockGraph.Draw(scaleFactor, componentsSettings);
            foreach (var connectionGraph in listConnections)
            {
                // The as casts assume every connection graph holds a Connection and the block
                // graph a Block; any other model type would yield null here.
                Connection connection = connectionGraph.ModelPlcObject as Connection;
                Block currentBlock = blockGraph.ModelPlcObject as Block;
                if (connection.InputBlockIndex == currentBlock.ID)
                {
                    if (blockGraph.Inputs.Count > 0)
                    {
                        // The contact is taken straight by the stored contact index, so that index
                        // must be within the block's Inputs; the Count check only skips blocks
                        // with no inputs.
                        ContactGraph contactGraph = blockGraph.Inputs[connection.InputContactIndex];
                        connectionGraph.EndPoint = new Point(
                            FBComponentsCommon.GetIntValueNotScale(contactGraph.Left, scaleFactor),
                            FBComponentsCommon.GetIntValueNotScale(contactGraph.Top, scaleFactor));
                        connectionGraph.Draw(scaleFactor, componentsSettings);
                    }
                }
            
                if (connection.OutputBlockIndex == currentBlock.ID)
                {
                    if (blockGraph.Outputs.Count > 0)
                    {
                        ContactGraph contactGraph = blockGraph.Outputs[connection.OutputContactIndex];
                        connectionGraph.StartPoint = new Point(
                            FBComponentsCommon.GetIntValueNotScale(contactGraph.Left, scaleFactor),
                            FBComponentsCommon.GetIntValueNotScale(contactGraph.Top, scaleFactor));
                        connectionGraph.Draw(scaleFactor, componentsSettings);
                    }
                }
            }
        }

        /// <summary>
        /// Rubber-band selection: rectSelected is in screen pixels, so each block contour is scaled
        /// before the test. Blocks fully inside are selected and all others are deselected, so the
        /// result replaces the block selection. A contour at (100,50) sized 60 by 40 at scale 1.5
        /// becomes (150,75) sized 90 by 60.
        /// </summary>
        public void SelectSomeBlocks(Rectangle rectSelected)
        {
            for (int i = 0; i < listFBBlocks.Count; i++)
            {
                BlockGraph blockGraph = listFBBlocks[i];
                Rectangle rectangle = new Rectangle((int)(blockGraph.ContourRect.Left*scaleFactor),
                                                    (int)(blockGraph.ContourRect.Top * scaleFactor),
                                                    (int)(blockGraph.ContourRect.Width * scaleFactor),
                                                    (int)(blockGraph.ContourRect.Height * scaleFactor));
                if (rectSelected.Contains(rectangle))
                {
                    // drawing and updateGrid are both true, but ChangeSelectStateBlock returns
                    // early for blocks whose state does not change, so only changed blocks are
                    // redrawn and raise the event.
                    ChangeSelectStateBlock(listFBBlocks[i], true, true, true);
                }
                else
                {
                    ChangeSelectStateBlock(listFBBlocks[i], false, true, true);
                }
            }
            // Regions are tested against the same rectangle, so the rubber band also replaces the
            // region selection.
            SelectSomeRegions(rectSelected);

            raiseInvalidate();
        }

        /// <summary>
        /// Same full-containment rule as for blocks, applied to region contours scaled into screen
        /// pixels.
        /// </summary>
        public void SelectSomeRegions(Rectangle rectSelected)
        {
            var regions = plcModelHandler.GetListRegions();

            if (regions == null) return;
            for (int i = 0; i < regions.Count; i++)
            {
                RegionGraph regionGraph = regions[i];
                Rectangle rectangle = new Rectangle((int)(regionGraph.ContourRect.Left * scaleFactor),
                    (int)(regionGraph.ContourRect.Top * scaleFactor),
                    (int)(regionGraph.ContourRect.Width * scaleFactor),
                    (int)(regionGraph.ContourRect.Height * scaleFactor));
                if (rectSelected.Contains(rectangle))
                {
                    ChangeSelectStateRegion(regions[i], true, true, true);
                }
                else
                {
                    ChangeSelectStateRegion(regions[i], false, true, true);
                }
            }
        }

        /// <summary>
        /// Resolves an object ID through the storage handler and sends it to the block or
        /// connection handler. Connections are changed with their fracture handles hidden, and
        /// their handler raises the selection event whatever updateGrid says; other object kinds
        /// are ignored.
        /// </summary>
        public void ChangeSelectStatePlcObject(int indexPlcObject, bool select, bool drawing, bool updateGrid)
        {
            SoftPLCObjectGraph plcObjectGraph = plcModelHandler.GetGraphPlcObjectByIndex(indexPlcObject);
            if (plcObjectGraph is BlockGraph)
            {
                ChangeSelectStateBlock(plcObjectGraph as BlockGraph, select, drawing, updateGrid);
            }
            else if (plcObjectGraph is ConnectionGraph)
            {
                ChangeSelectStateConnection(plcObjectGraph as ConnectionGraph, select, false, drawing);
            }
        }

        /// <summary>
        /// Any picked connection is released first, even when the block's state does not change.
        /// The two early returns make select and deselect idempotent and keep
        /// listIndexSelectedBlocks free of duplicates.
        /// </summary>
        public void ChangeSelectStateBlock(BlockGraph block, bool select, bool drawing, bool updateGrid)
        {
            if (block == null) return;
            DeactivateConnectionSelect();
            int idPlcObject = block.ModelPlcObject.ID;
            if (listIndexSelectedBlocks.Contains(idPlcObject) && select)
            {
                return;
            }

            if (!listIndexSelectedBlocks.Contains(idPlcObject) && !select)
            {
                return;
            }

            block.Selected = select;

            // Links whose other end is selected follow this block's new state, so a connection is
            // selected only while both its end blocks are selected.
            updateConnectSelectStateByBlock(idPlcObject,select);

            if (select)
            {
                listIndexSelectedBlocks.Add(idPlcObject);
            }
            else
            {
                listIndexSelectedBlocks.Remove(idPlcObject);
            }

            // Callers that change many blocks pass false and raise the event once themselves, as
            // SelectAllPlcObjects does.
            if (updateGrid)
                raiseChangeSelectStatePlcObjects();
            
            if (drawing)
                block.Draw(scaleFactor, componentsSettings);
        }

        /// <summary>
        /// Looks a region up by ID and ignores unknown IDs; it always raises the selection event
        /// when the state changes.
        /// </summary>
        public void ChangeSelectStateRegion(int indexRegion, bool select, bool drawing)
        {
            var regionGraph = plcModelHandler.GetRegionByIndex(indexRegion);
            if (regionGraph != null)
                 ChangeSelectStateRegion(regionGraph, select, drawing, true);
        }
            
        /// <summary>
        /// Same idempotent rule as ChangeSelectStateBlock, but regions have no connections to
        /// update and no picked connection is released.
        /// </summary>
        public void ChangeSelectStateRegion(RegionGraph region, bool select, bool drawing, bool updateGrid)
        {
            if (region == null) return;
            var id = region.ModelPlcObject.ID;
            if (listIndexSelectedRegions.Contains(id) && select)
            {
                return;
            }

            if (!listIndexSelectedRegions.Contains(id) && !select)
            {
                return;
            }

            region.Selected = select;

            if (select)
            {
                listIndexSelectedRegions.Add(id);
            }
            else
            {
                listIndexSelectedRegions.Remove(id);
            }

            if (updateGrid)
                raiseChangeSelectStatePlcObjects();

            if (drawing)
                region.Draw(scaleFactor, componentsSettings);
        }


        /// <summary>
        /// Unselects the picked connection and hides its handles, remembering it as
        /// prevConnectionSelect for click cycling. After this connectionSelect is null, so edit
        /// methods that dereference it must not be called until a connection is picked again.
        /// </summary>
        public void DeactivateConnectionSelect()
        {
            if (connectionSelect != null)
            {
                prevConnectionSelect = connectionSelect;

                ChangeSelectStateConnection(connectionSelect, false, false, true);
                connectionSelect = null;
            }
        }

        /// <summary>
        /// Every block is processed, from the end of the list to the start, so contacts the mouse
        /// has left lose their hover flag on every block. When several contacts are hit, the
        /// selected contact fields keep the last one written, which comes from the block nearest
        /// the start of the list.
        /// </summary>
        public void CheckAllContactMouseEnter(int x, int y, bool checkInput, bool checkOutput, int deltaX, int deltaY)
        {
            for (int i = listFBBlocks.Count-1; i >= 0; i--)
            {
                BlockGraph block = listFBBlocks[i];
                if (checkInput)
                {
                    CheckAllInputs(ref block, x, y, deltaX, deltaY);
                }

                if (checkOutput)
                {
                    CheckAllOutputs(ref block, x, y, deltaX, deltaY);
                }
            }
        }

        /// <summary>
        /// The mouse point is unscaled before the connection inserts or moves the break point; the
        /// connection is redrawn only when it reports a change, and that result is returned.
        /// </summary>
        public bool BreakConnection(int numFracturePoint, int newX, int newY)
        {
            var x = FbViewerCommon.GetIntValueNotScale(newX, scaleFactor);
            var y = FbViewerCommon.GetIntValueNotScale(newY, scaleFactor);
            bool result = connectionSelect.BreakConnection(numFracturePoint, x, y);
            if (result)
            {
                connectionSelect.Draw(scaleFactor, componentsSettings);
                raiseInvalidate();
            }

            return result;
        }

        /// <summary>
        /// Null-checked, so it can be called when a drag ends without a picked connection.
        /// </summary>
        public void EndBreakConnection()
        {
            if (connectionSelect != null)
            {
                connectionSelect.EndBreaking();
            }
        }

        /// <summary>
        /// Moves one break point to the unscaled mouse point; connectionSelect must be set.
        /// </summary>
        public void SetConnectionResizeBreakPoint(int numFracturePoint, int newX, int newY)
        {
            var x = FbViewerCommon.GetIntValueNotScale(newX, scaleFactor);
            var y = FbViewerCommon.GetIntValueNotScale(newY, scaleFactor);
            connectionSelect.SetCoordinateToFractureBreakPoint(numFracturePoint, x, y);
            connectionSelect.Draw(scaleFactor, componentsSettings);
            raiseInvalidate();
        }

        /// <summary>
        /// Moves the dragged end (numFracturePoint) to the mouse point, or snaps it to a hovered
        /// contact of the same kind as the end's original contact: an output contact if the drag
        /// began at an output, an input contact if it began at an input.
        /// </summary>
        public void SetConnectionChangeContact(int numFracturePoint, int newX, int newY)
        {
            var x = FbViewerCommon.GetIntValueNotScale(newX, scaleFactor);
            var y = FbViewerCommon.GetIntValueNotScale(newY, scaleFactor);
            if (contactLastOutputSelect != null && contactOutputSelect != null)
            {
                // Contact Left and Top are scaled screen values, so they are unscaled the same way
                // as the mouse point.
                x = FbViewerCommon.GetIntValueNotScale(contactOutputSelect.Left, scaleFactor);
                y = FbViewerCommon.GetIntValueNotScale(contactOutputSelect.Top, scaleFactor);
            }
            else if (contactLastInputSelect != null && contactInputSelect != null)
            {
                x = FbViewerCommon.GetIntValueNotScale(contactInputSelect.Left, scaleFactor);
                y = FbViewerCommon.GetIntValueNotScale(contactInputSelect.Top, scaleFactor);
            }

            connectionSelect.SetCoordinateToUltermostPoint(numFracturePoint, x, y);
            connectionSelect.Draw(scaleFactor, componentsSettings, true);
            raiseInvalidate();
        }

        /// <summary>
        /// Returns false and does nothing when no region is under the mouse; otherwise the region
        /// is resized to the unscaled point and redrawn.
        /// </summary>
        public bool SetRegionResize(int newX, int newY)
        {
            if (ActiveRegion == null)
                return false;
            var x = FbViewerCommon.GetIntValueNotScale(newX, scaleFactor);
            var y = FbViewerCommon.GetIntValueNotScale(newY, scaleFactor);
            ActiveRegion.Resize(x, y);
            ActiveRegion.Draw(scaleFactor, componentsSettings);
            raiseInvalidate();
            return true;
        }

        /// <summary>
        /// Moves the fracture point with the given index to the unscaled mouse point and redraws;
        /// connectionSelect must be set.
        /// </summary>
        public void SetConnectionResize(int numFracturePoint, int newX, int newY)
        {
            var x = FbViewerCommon.GetIntValueNotScale(newX, scaleFactor);
            var y = FbViewerCommon.GetIntValueNotScale(newY, scaleFactor);
            connectionSelect.SetCoordinateToFracturePoint(numFracturePoint, x, y);
            connectionSelect.Draw(scaleFactor, componentsSettings);
            raiseInvalidate();
        }

        /// <summary>
        /// False whenever no connection is picked; otherwise the connection decides from the point
        /// index.
        /// </summary>
        public bool IsPointForBreakConnection(int pointNum, bool breakConnection)
        {
            if (connectionSelect == null) return false;
            return connectionSelect.IsPointForBreakConnection(pointNum, breakConnection);
        }

        /// <summary>
        /// connectionSelect must be set; after the connection removes the point it is redrawn and a
        /// repaint is requested.
        /// </summary>
        public void DeleteImpositionPoint(int numFracturePoint)
        {
            connectionSelect.DeleteImpositionPoint(numFracturePoint);
            connectionSelect.Draw(scaleFactor, componentsSettings);
            raiseInvalidate();
        }

        /// <summary>
        /// Same pattern as DeleteImpositionPoint, for the point that was double-clicked.
        /// </summary>
        public void DeleteDoubleClickedPoint(int numFracturePoint)
        {
            connectionSelect.DeleteDoubleClickedPoint(numFracturePoint);
            connectionSelect.Draw(scaleFactor, componentsSettings);
            raiseInvalidate();
        }

        /// <summary>
        /// For four-point connections whose two middle points share a Y, removes both middle points
        /// and leaves a straight two-point line; this undoes AddBreakPointsToStraghtConnection when
        /// the ends line up again. For example (0,20),(50,20),(50,20),(100,20) becomes
        /// (0,20),(100,20).
        /// </summary>
        public void RemoveBreakPointsInStraightConnection(BlockGraph block)
        {
            var connections = plcModelHandler.GetBlockConnections(block.Model.ID);
            foreach (var connection in connections)
            {
                if (connection.BreakPoints.Count == 4)
                {
                    if (connection.BreakPoints[1].Y == connection.BreakPoints[2].Y)
                    {
                        // Index 2 is removed before index 1 so that index 1 still points at the
                        // original second point.
                        connection.BreakPoints.RemoveAt(2);
                        connection.BreakPoints.RemoveAt(1);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when a connection is picked and the point is one of its two ends, or
        /// is -1 (the no-hit value of CheckMouseOnResizeConnection). Returns true when no
        /// connection is picked.
        /// </summary>
        public bool IsContactNotSelect(int numFracturePoint)
        {
            if (connectionSelect == null)
                return true;
            if (numFracturePoint == 0 ||
                numFracturePoint == connectionSelect.Model.BreakPoints.Count - 1 ||
                numFracturePoint == -1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True only when an end of the picked connection is grabbed and a hovered contact is the
        /// very contact that connection is attached to at that side, so a contact change can only
        /// begin from the connection's own contact.
        /// </summary>
        public bool IsConnectionSelectForChangeContact(int numFracturePoint)
        {
            if (IsContactNotSelect(numFracturePoint))
            {
                return false;
            }

            if (connectionSelect == null)
                return false;
            if ((contactInputSelect != null && connectionSelect.Model.InputBlockIndex == idBlockInput && connectionSelect.Model.InputContactIndex == idContactBlockInput) ||
                (contactOutputSelect != null && connectionSelect.Model.OutputBlockIndex == idBlockOutput && connectionSelect.Model.OutputContactIndex == idContactBlockOutput))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Regions are tested from the end of the list, so later entries win. On the first hit a
        /// region that differs from ActiveRegion takes the hover and is redrawn, and true is
        /// returned. With no hit the hover is cleared and false is returned.
        /// </summary>
        public bool CheckAllRegionMouseEnter(int x, int y, int deltaX, int deltaY)
        {
            bool result = false;
            var listRegionGraph = plcModelHandler.GetListRegions();
            for (int i = listRegionGraph.Count - 1; i >= 0; i--)
            {
                RegionGraph block = listRegionGraph[i];
                if (block.CheckMouse(x, y, scaleFactor, deltaX, deltaY))
                {
                    // Re-entering the same region skips the redraw, which keeps mouse-move
                    // handling from repainting on every event.
                    if (ActiveRegion == null || (ActiveRegion != null && !block.Equals(ActiveRegion)))
                    {
                        regionMouseEnterToNull();
                        block.MouseEnter = true;
                        block.Draw(scaleFactor, componentsSettings);
                        raiseInvalidate();
                        ActiveRegion = block;
                    }

                    return true;
                }
            }

            regionMouseEnterToNull();
            return result;
        }

        /// <summary>
        /// Same hover logic as for regions. Blocks are taken from the z-order list when one was
        /// supplied and tested from its end, so later entries win over earlier ones under the same
        /// point.
        /// </summary>
        public bool CheckAllBlockMouseEnter(int x, int y, int deltaX, int deltaY)
        {
            bool result = false;
            List<BlockGraph> blocksForPaint = listFBBlocksByZorder != null ? listFBBlocksByZorder : listFBBlocks;
            for (int i = blocksForPaint.Count - 1; i >= 0; i--)
            {
                BlockGraph block = blocksForPaint[i];
                if (block.CheckMouse(x, y, scaleFactor, deltaX, deltaY))
                {
                    if (ActiveBlock == null || (ActiveBlock != null && !block.Equals(ActiveBlock)))
                    {
                        blockMouseEnterToNull();
                        block.MouseEnter = true;
                        block.Draw(scaleFactor, componentsSettings);
                        raiseInvalidate();
                        ActiveBlock = block;

                        // Written whenever the hover moves to another block.
                        idBlockMouseEnter = block.ModelPlcObject.ID;
                    }

                    return true;
                }
            }

            blockMouseEnterToNull();
            return result;
        }



        /// <summary>
        /// Reattaches one end of the picked connection to contactSelect. The end point moves to the
        /// contact, the model's block and contact indices are rewritten, StartPoint and EndPoint
        /// are resynced from the end break points, and the hover fields passed by ref are cleared
        /// so that contact is not used again.
        /// </summary>
        private void ChangeContact(
            int numPoint, 
            ref ContactGraph contactSelect, 
            IOType contactType, 
            ref int idBlock, 
            ref int idContactBlock)
        {
            int x = FbViewerCommon.GetIntValueNotScale(contactSelect.Left, scaleFactor);
            int y = FbViewerCommon.GetIntValueNotScale(contactSelect.Top, scaleFactor);
            SetConnectionChangeContact(numPoint, x, y);
            if (contactType == IOType.Output)
            {
                // Runs before the output indices are overwritten, so the storage handler still
                // sees the connection's previous output.
                plcModelHandler.CheckOutputBlockContactConnect(connectionSelect);
                connectionSelect.Model.OutputBlockIndex = idBlock;
                connectionSelect.Model.OutputContactIndex = idContactBlock;
            }
            else if (contactType == IOType.Input)
            {
                // For input ends the previously attached input contact is marked free here, since
                // an input may hold only one connection.
                contactLastInputSelect.ModelContact.IsConnect = false;
                connectionSelect.Model.InputBlockIndex = idBlock;
                connectionSelect.Model.InputContactIndex = idContactBlock;
            }
            connectionSelect.StartPoint = connectionSelect.Model.BreakPoints[0];
            connectionSelect.EndPoint = connectionSelect.Model.BreakPoints[connectionSelect.Model.BreakPoints.Count - 1];

            contactSelect.ModelContact.IsConnect = true;
            contactSelect = null;
            idBlock = 0;
            idContactBlock = 0;
        }

        /// <summary>
        /// Finishes a drag begun by StartChangeContact. At most one branch runs, because
        /// StartChangeContact saves only one side. Dropping on a different contact of the same kind
        /// reattaches, dropping on no contact restores the original end, and dropping on the
        /// original contact changes nothing. Returns whether the model changed.
        /// </summary>
        public bool ChangeConnectionContact(int numPoint)
        {
            bool isChanged = false;

            if (contactLastOutputSelect != null)
            {
                if (contactOutputSelect != null)
                {
                    if (contactOutputSelect != contactLastOutputSelect)
                    {
                        ChangeContact(numPoint, ref contactOutputSelect, IOType.Output, ref idBlockOutput, ref idContactBlockOutput);
                        isChanged = true;
                    }
                }
                else
                {
                    ReturnToInitOutputPoint(numPoint);
                }
            }

            if (contactLastInputSelect != null)
            {
                if (contactInputSelect != null)
                {
                    if (contactInputSelect != contactLastInputSelect)
                    {
                        // An input that already has a connection is refused: the message box says
                        // a function block input cannot take two connections, the end is put back,
                        // and false is returned.
                        if (!CheckForExistConnection(
                            idBlockInput, idContactBlockInput, 
                            connectionSelect.Model.OutputBlockIndex, connectionSelect.Model.OutputContactIndex))
                        {
                            MessageBox.Show("На вход функционального блока нельзя подать две связи!",
                                "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            ReturnToInitInputPoint(numPoint);
                            return isChanged;
                        }

                        ChangeContact(numPoint, ref contactInputSelect, IOType.Input, ref idBlockInput, ref idContactBlockInput);
                        isChanged = true;
                        
                    }
                }
                else
                {
                    ReturnToInitInputPoint(numPoint);
                }
            }

            return isChanged;
        }

        /// <summary>
        /// Restores the hover fields and the model's output indices from the values saved by
        /// StartChangeContact, then the end geometry.
        /// </summary>
        private void ReturnToInitOutputPoint(int numPoint)
        {
            contactOutputSelect = contactLastOutputSelect;
            idBlockOutput = idLastBlockOutput;
            idContactBlockOutput = idLastContactBlockOutput;
            connectionSelect.Model.OutputBlockIndex = idLastBlockOutput;
            connectionSelect.Model.OutputContactIndex = idLastContactBlockOutput;
            ReturnToInitPoint(numPoint);
        }

        /// <summary>
        /// Input-side counterpart of ReturnToInitOutputPoint.
        /// </summary>
        private void ReturnToInitInputPoint(int numPoint)
        {
            contactInputSelect = contactLastInputSelect;
            idBlockInput = idLastBlockInput;
            idContactBlockInput = idLastContactBlockInput;
            connectionSelect.Model.InputBlockIndex = idLastBlockInput;
            connectionSelect.Model.InputContactIndex = idLastContactBlockInput;
            ReturnToInitPoint(numPoint);
        }

        /// <summary>
        /// Puts back the end point saved at drag start and sets the neighbouring bend to that end's
        /// Y so the first or last segment stays horizontal. With a saved start (10,40) and bend
        /// (60,55), the bend becomes (60,40). Any other numPoint only redraws.
        /// </summary>
        private void ReturnToInitPoint(int numPoint)
        {
            if (numPoint == 0)
            {
                connectionSelect.Model.BreakPoints[0] = startPoint;
                connectionSelect.Model.BreakPoints[1] = new Point(connectionSelect.Model.BreakPoints[1].X, startPoint.Y);
            }
            else if (numPoint == connectionSelect.Model.BreakPoints.Count - 1)
            {
                int num = connectionSelect.Model.BreakPoints.Count - 1;
                connectionSelect.Model.BreakPoints[num] = endPoint;
                connectionSelect.Model.BreakPoints[num - 1] =
                    new Point(connectionSelect.Model.BreakPoints[num - 1].X, endPoint.Y);
            }

            connectionSelect.Draw(scaleFactor, componentsSettings, true);
            raiseInvalidate();
        }

        /// <summary>
        /// Delegates to the storage handler, which also builds the region graph.
        /// </summary>
        public RegionGraph CreateNewRegion(string regionName, Rectangle rect)
        {
            return plcModelHandler.AddRegion(regionName, rect);
        }

        /// <summary>
        /// Creates a connection when both an input and an output contact are hovered. In order: the
        /// input is checked for an existing link, the link is added, both blocks' contact positions
        /// are pushed into connection ends, the bends are laid out, and each block's verified flag
        /// is recomputed. Returns null when either contact is missing or the input is taken.
        /// </summary>
        public ConnectionGraph CheckForNewConnect()
        {
            if (contactInputSelect != null && contactOutputSelect != null)
            {
                contactInputSelect.ModelContact.IsConnect = true;
                contactOutputSelect.ModelContact.IsConnect = true;
                if (!CheckForExistConnection(
                    idBlockInput, idContactBlockInput,
                    idBlockOutput, idContactBlockOutput))
                {
                    MessageBox.Show("На вход функционального блока нельзя подать две связи!",
                        "Ошибка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }
                var connection = plcModelHandler.AddConnection(
                    idBlockInput, idContactBlockInput, idBlockOutput, idContactBlockOutput);
                // The end points must be set from the contacts before InitFracturePoints, which
                // lays out the bends from those ends.
                UpdateConnectionsPointsToBlock(plcModelHandler.GetBlockByIndex(idBlockInput));
                UpdateConnectionsPointsToBlock(plcModelHandler.GetBlockByIndex(idBlockOutput));

                connection.InitFracturePoints(scaleFactor);
                CheckBlockForAllConnections(idBlockInput);
                CheckBlockForAllConnections(idBlockOutput);

                return connection;
            }

            return null;
        }

        /// <summary>
        /// Shows the hovered block's full info text in a message; nothing happens when no block is
        /// hovered.
        /// </summary>
        public void ShowInfoActiveBlock()
        {
            if (ActiveBlock != null)
            {
                FbViewerCommon.ShowInfoMessage("Информация об объекте", ActiveBlock.ModelPlcObject.GetFullInfo());
            }
        }

        /// <summary>
        /// Deselects every block and connection with the grid event held back, then raises it once,
        /// and finishes by deselecting regions.
        /// </summary>
        public void DeselectAll()
        {
            // i-- followed by i++ leaves i at 0, so each pass reads the first remaining ID and
            // depends on the deselect call removing it from the list; the loop ends when the list
            // is empty.
            for (int i = 0; i < listIndexSelectedBlocks.Count; i--, i++)
            {
                ChangeSelectStatePlcObject(listIndexSelectedBlocks[i], false, true, false);
            }

            // Clears whatever the deselect calls did not remove, so the list is empty afterwards
            // in every case.
            listIndexSelectedBlocks.Clear();

            for (int i = 0; i < listIndexSelectedConnections.Count; i--, i++)
            {
                ChangeSelectStatePlcObject(listIndexSelectedConnections[i], false, true, false);
            }

            listIndexSelectedConnections.Clear();

            raiseInvalidate();
            raiseChangeSelectStatePlcObjects();

            DeselectAllRegions();
        }

        /// <summary>
        /// Same first-entry loop as DeselectAll, through the ID-based region overload, followed by
        /// a clear and one repaint.
        /// </summary>
        public void DeselectAllRegions()
        {
            for (int i = 0; i < listIndexSelectedRegions.Count; i--, i++)
            {
                ChangeSelectStateRegion(listIndexSelectedRegions[i], false, true);
            }

            listIndexSelectedRegions.Clear();

            raiseInvalidate();
        }

        /// <summary>
        /// Toggles the hovered block only when no contact is hovered, so a click on a contact does
        /// not flip its block's selection. Returns whether a toggle happened.
        /// </summary>
        public bool InvertSelectStateActiveBlock()
        {
            if (ActiveBlock != null && contactInputSelect == null && contactOutputSelect == null)
            {
                ChangeSelectStateBlock(ActiveBlock, !ActiveBlock.Selected, true, true);
                raiseInvalidate();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Toggles the hovered region's selection; nothing happens when no region is hovered.
        /// </summary>
        public void InvertSelectStateActiveRegion()
        {
            if (ActiveRegion != null)
            {
                ChangeSelectStateRegion(ActiveRegion, !ActiveRegion.Selected, true, true);
                raiseInvalidate();
            }
        }

        /// <summary>
        /// Releases the picked connection, then picks the connection attached to the hovered input
        /// contact, then the one at the hovered output contact. When both are hovered and both
        /// match, the output lookup runs second and wins.
        /// </summary>
        public void UpdateConnectionSelect()
        {
            DeactivateConnectionSelect();
            CheckContactClick(contactInputSelect, true, true);
            CheckContactClick(contactOutputSelect, false, true);
        }

        /// <summary>
        /// Selects the hovered block and raises the selection event if its state changed.
        /// </summary>
        public void SelectActiveBlock()
        {
            if (ActiveBlock != null)
            {
                ChangeSelectStateBlock(ActiveBlock, true, true, true);
            }
        }

        /// <summary>
        /// Region counterpart of SelectActiveBlock.
        /// </summary>
        public void SelectActiveRegion()
        {
            if (ActiveRegion != null)
            {
                ChangeSelectStateRegion(ActiveRegion, true, true, true);
            }
        }

        /// <summary>
        /// Clears the hover and selected flags of both remembered contacts and redraws their
        /// blocks.
        /// </summary>
        public void ResetSelectContacts()
        {
            ResetInputContact();
            ResetOutputContact();
        }

        /// <summary>
        /// True when neither a block nor any contact is under the mouse.
        /// </summary>
        public bool IsNotSelectBlocksAndContacts()
        {
            return ActiveBlock == null && contactInputSelect == null && contactOutputSelect == null;
        }

        public bool IsSelectBlock()
        {
            return ActiveBlock != null;
        }
        public bool IsSelectRegion(int x, int y, int deltaX, int deltaY)
        {
            // Region drag is refused while a link is being edited. The region contour is already
            // scaled, so it is compared against the scroll-adjusted mouse point, as in CheckMouse.
            if(!IsConnectionSelected() && ActiveRegion != null)
                return ActiveRegion.ContourRect.Contains(x + deltaX, y + deltaY);

            return false;
        }

        public bool IsConnectionSelected()
        {
            return connectionSelect != null;
        }

        /// <summary>
        /// Returns the index of the picked connection's break point under the mouse, or -1 when
        /// none is hit or no connection is picked.
        /// </summary>
        public int CheckMouseOnResizeConnection(int x, int y, int deltaX, int deltaY)
        {
            if (connectionSelect == null)
            {
                return -1;
            }

            var num = CheckConnectionOnHitBreakPoint(
                connectionSelect.Model, x, y, deltaX, deltaY);

            return num;
        }

        /// <summary>
        /// Saves the hovered contact, the input one if both are hovered, as the original end and
        /// clears the live fields so the next hover test starts fresh. It also stores both end
        /// points for restore. connectionSelect must be set before this runs.
        /// </summary>
        public void StartChangeContact()
        {
            contactLastInputSelect = null;
            idLastBlockInput = 0;
            idLastContactBlockInput = 0;
            contactLastOutputSelect = null;
            idLastBlockOutput = 0;
            idLastContactBlockOutput = 0;

            if (contactInputSelect != null)
            {
                contactLastInputSelect = contactInputSelect;
                idLastBlockInput = idBlockInput;
                idLastContactBlockInput = idContactBlockInput;
                contactInputSelect = null;
                idBlockInput = 0;
                idContactBlockInput = 0;
            }
            else if (contactOutputSelect != null)
            {
                contactLastOutputSelect = contactOutputSelect;
                idLastBlockOutput = idBlockOutput;
                idLastContactBlockOutput = idContactBlockOutput;
                contactOutputSelect = null;
                idBlockOutput = 0;
                idContactBlockOutput = 0;
            }
            startPoint = connectionSelect.Model.BreakPoints[0];
            endPoint = connectionSelect.Model.BreakPoints[connectionSelect.Model.BreakPoints.Count - 1];
        }

        /// <summary>
        /// Only a hovered region that is also selected offers resize handles; the mouse point is
        /// shifted by the scroll offsets before the side test.
        /// </summary>
        public RegionResizeSide CheckMouseOnResizeRegion(int x, int y, int deltaX, int deltaY)
        {
            if (ActiveRegion == null || !ActiveRegion.Selected) return RegionResizeSide.None;
            return ActiveRegion.CheckMouseOnResizeRegion(x + deltaX, y + deltaY);
        }

        /// <summary>
        /// Each break point is converted to screen coordinates and given a square of side 2 *
        /// sizeRegulatorInPixel centred on it. A hit on any point other than the first returns that
        /// index at once. A hit on point 0 returns 1 if point 1 is also hit, else 0. No hit returns
        /// -1.
        /// </summary>
        private int CheckConnectionOnHitBreakPoint(
            Connection connection, int x, int y, int deltaX, int deltaY)
        {
            bool startConnection = false;
            int sizeRegulatorInPixel = FBComponentsCommon.GetSizeConnectionRegulatorScale(scaleFactor);
            for (int i = 0; i < connection.BreakPoints.Count; i++)
            {
                Point pointBreak = FbViewerCommon.GetPointInConvertedCoordinate(
                    connection.BreakPoints[i], scaleFactor, deltaX, deltaY);
                Point pointMouse = new Point(x, y);
                // With a regulator size of 4 around (100,50) the square spans 96 to 103 on x and
                // 46 to 53 on y, because Rectangle.Contains excludes the right and bottom edges.
                Rectangle rect = new Rectangle(
                    pointBreak.X - sizeRegulatorInPixel, pointBreak.Y - sizeRegulatorInPixel,
                    sizeRegulatorInPixel * 2, sizeRegulatorInPixel * 2);
                if (rect.Contains(pointMouse))
                {
                    if (i == 0)
                    {
                        startConnection = true;
                    }
                    else
                    {
                        if (startConnection)
                        {
                            return i;
                        }
                        else
                        {
                            return i;
                        }
                    }
                }
                else if (startConnection)
                {
                    return 0;
                }
            }

            return -1;
        }

        /// <summary>
        /// Marks whichever contacts are hovered as selected; it does not redraw.
        /// </summary>
        public void SelectActiveContact()
        {
            if (contactInputSelect != null)
                contactInputSelect.Selected = true;
            if (contactOutputSelect != null)
                contactOutputSelect.Selected = true;
        }

        /// <summary>
        /// Removes the selected blocks after an OK on the confirmation box, which asks whether to
        /// delete the block(s). Returns false when nothing is selected or the user cancels. The
        /// cached lists are not refreshed here.
        /// </summary>
        public bool DeleteSelectedBlocks()
        {
            bool change = false;
            if (listIndexSelectedBlocks.Count > 0)
            {
                if (MessageBox.Show("Вы действительно хотите удалить данный блок(и)?", "Подтверждение удаления",
                    MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    change = plcModelHandler.RemoveObjects(listIndexSelectedBlocks);
                }
            }

            return change;
        }

        /// <summary>
        /// The first pass only decides whether to ask at all; the second removes every selected
        /// connection after an OK on the confirmation box.
        /// </summary>
        public bool DeleteSelectedConnects()
        {
            bool change = false;
            foreach (var connection in listConnections)
            {
                if (connection.Selected)
                {
                    change = true;
                    break;
                }
            }

            if (change)
            {
                if (MessageBox.Show("Вы действительно хотите удалить связь?", "Подтверждение удаления",
                    MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    for (int i = 0; i < listConnections.Count; i++)
                    {
                        if (listConnections[i].Selected)
                        {
                            // i-- assumes RemoveObject drops the connection from this same
                            // listConnections instance, so the next item moves into slot i. change
                            // holds the result of the last removal.
                            change = plcModelHandler.RemoveObject(listConnections[i]);
                            i--;
                        }
                    }
                }
            }

            return change;
        }

        /// <summary>
        /// Reads the storage lists directly rather than the caches, holds back per-object events
        /// and raises one at the end. Connections are selected as a side effect, since all their
        /// end blocks become selected.
        /// </summary>
        public void SelectAllPlcObjects()
        {
            foreach (var block in plcModelHandler.GetListFbBlocks())
            {
                ChangeSelectStateBlock(block, true, true, false);
            }

            var regions= plcModelHandler.GetListRegions();
            foreach (var region in regions)
            {
                ChangeSelectStateRegion(region, true, true, false);
            }
            raiseChangeSelectStatePlcObjects();
            raiseInvalidate();
        }

        /// <summary>
        /// Empties all three ID lists before the storage is cleared so no stale IDs remain, then
        /// redraws the now empty diagram.
        /// </summary>
        public void ClearAllPlcObjects()
        {
            listIndexSelectedBlocks.Clear();
            listIndexSelectedConnections.Clear();
            listIndexSelectedRegions.Clear();
            plcModelHandler.ClearAll();
            DrawAllPlcObjects();
        }

        /// <summary>
        /// Redraws blocks, then connections, then regions, with one repaint at the end.
        /// DrawAllConnections also clears every connection's active mark.
        /// </summary>
        public void DrawAllPlcObjects()
        {
            DrawAllBlocks(false);
            DrawAllConnections(false);
            DrawAllRegions(false);
            raiseInvalidate();
        }

        /// <summary>
        /// The grid is drawn from the current scale, the screen size and the scroll bar values;
        /// repaint is optional so callers can batch it.
        /// </summary>
        public void DrawGrid(bool invalidate, int widthScreen, int heightScreen, int vertScrollBarValue, int horizScrollBarValue, FBViewerSettings viewerSettings)
        {
            _gridGraph.Draw(scaleFactor, viewerSettings, widthScreen, heightScreen, vertScrollBarValue, horizScrollBarValue);
            if (invalidate)
                raiseInvalidate();
        }
        /// <summary>
        /// UpdateConnectionsPointsToBlock draws the block again and moves every attached connection
        /// end, so a zoom change keeps links on their contacts.
        /// </summary>
        public void DrawAllBlocks(bool invalidate)
        {
            foreach (var block in plcModelHandler.GetListFbBlocks())
            {
                block.Draw(scaleFactor, componentsSettings);

                UpdateConnectionsPointsToBlock(block);
            }

            if (invalidate)
                raiseInvalidate();
        }

        /// <summary>
        /// Redraws every region with the current scale; repaint is optional.
        /// </summary>
        protected void DrawAllRegions(bool invalidate)
        {
            foreach (var region in plcModelHandler.GetListRegions())
            {
                region.Draw(scaleFactor, componentsSettings);
            }
            if (invalidate)
                raiseInvalidate();
        }

        /// <summary>
        /// Redraws only contact values, and only for blocks flagged NeedRefreshValue, which keeps
        /// live-value updates cheaper than a full redraw.
        /// </summary>
        public void DrawValuesOnContactsForAllBlocks(bool invalidate)
        {
            foreach (var block in plcModelHandler.GetListFbBlocks())
            {
                if (block.NeedRefreshValue)
                {
                    block.DrawValuesOnContactsBlock(scaleFactor, componentsSettings);
                }
            }

            if (invalidate)
                raiseInvalidate();
        }

        /// <summary>
        /// Marks a connection active when its output contact's value is exactly "1" or "true"
        /// (case-sensitive), otherwise inactive. It does not draw the connections itself.
        /// </summary>
        public void DrawAllConnectionsWithMarks(bool invalidate)
        {
            foreach (var connection in plcModelHandler.GetListConnections())
            {
                var block = plcModelHandler.GetBlockByIndex(connection.Model.OutputBlockIndex);
                // When an output block cannot be found, a message lists the connection and block
                // IDs and the whole pass stops, so later connections keep their previous marks.
                if (block == null)
                {
                    MessageBox.Show($"Connect with ID: {connection.Model.ID}: InputBlock ID: {connection.Model.InputBlockIndex}, OutputBlock ID:{connection.Model.OutputBlockIndex}");
                    return;
                }
                var contact = block.Outputs[connection.Model.OutputContactIndex];
                if (contact.ModelContact.Value == "1" || contact.ModelContact.Value == "true")
                {
                    connection.ActiveConnection = true;
                }
                else
                {
                    connection.ActiveConnection = false;
                }
            }

            if (invalidate)
                raiseInvalidate();
        }

        /// <summary>
        /// Clears every active mark and redraws all connections.
        /// </summary>
        public void DrawAllConnections(bool invalidate)
        {
            foreach (var connection in plcModelHandler.GetListConnections())
            {
                connection.ActiveConnection = false;
                connection.Draw(scaleFactor, componentsSettings);
            }

            if (invalidate)
                raiseInvalidate();
        }

        /// <summary>
        /// Looks the object up by ID, nesting level and parent ID chain, then draws it; an unknown
        /// object is ignored by the graph overload.
        /// </summary>
        public void DrawPlcObject(int id, int level, int[] parentsIDs, bool invalidate)
        {
            SoftPLCObjectGraph block = plcModelHandler.GetPlcObjectByIndexLevelParentsIDs(id, level, parentsIDs);
            DrawPlcObject(block, invalidate);
        }

        /// <summary>
        /// Looks the block up by ID and draws it; a null result is ignored.
        /// </summary>
        public void DrawPlcObject(int id, bool invalidate)
        {
            var block = plcModelHandler.GetBlockByIndex(id);
            DrawPlcObject(block, invalidate);
        }

        /// <summary>
        /// Draws the region with this ID; unknown IDs are ignored.
        /// </summary>
        public void DrawRegion(int id, bool invalidate)
        {
            var region = plcModelHandler.GetRegionByIndex(id);
            if (region != null)
                DrawRegion(region, invalidate);
        }

        private void DrawRegion(RegionGraph region, bool invalidate)
        {
            if (region == null) return;
            region.Draw(scaleFactor, componentsSettings);
            if (invalidate)
                raiseInvalidate();
        }

        /// <summary>
        /// Draws any object graph; null is ignored, and repaint is optional.
        /// </summary>
        public void DrawPlcObject(SoftPLCObjectGraph block, bool invalidate)
        {
            if (block == null) return;
            block.Draw(scaleFactor, componentsSettings);

            if (invalidate)
                raiseInvalidate();
        }

        /// <summary>
        /// Returns selected graphs from the cached object list first, followed by selected regions
        /// read from the storage handler.
        /// </summary>
        public List<SoftPLCObjectGraph> GetListSelectedObjects()
        {
            List<SoftPLCObjectGraph> selectedBlocks = new List<SoftPLCObjectGraph>();
            foreach (var plcObjectGraph in listPlcObjects)
            {
                if(plcObjectGraph.Selected)
                    selectedBlocks.Add(plcObjectGraph);
            }
            foreach (var regionGraph in plcModelHandler.GetListRegions())
            {
                if (regionGraph.Selected)
                    selectedBlocks.Add(regionGraph);
            }

            return selectedBlocks;
        }

        /// <summary>
        /// Rebuilds the three ID lists from the graphs' Selected flags, for use after flags were
        /// changed without going through the ChangeSelectState methods. It repaints but does not
        /// raise ChangeSelectedPlcObjects.
        /// </summary>
        public void UpdateListSelectedObjects()
        {
            listIndexSelectedBlocks.Clear();
            foreach (var block in listFBBlocks)
            {
                if (block.Selected)
                {
                    listIndexSelectedBlocks.Add(block.ModelPlcObject.ID);
                }
            }

            listIndexSelectedConnections.Clear();
            foreach (var block in listConnections)
            {
                if (block.Selected)
                {
                    listIndexSelectedConnections.Add(block.ModelPlcObject.ID);
                }
            }

            listIndexSelectedRegions.Clear();
            foreach (var region in plcModelHandler.GetListRegions())
            {
                if (region.Selected)
                {
                    listIndexSelectedRegions.Add(region.ModelPlcObject.ID);
                }
            }
            raiseInvalidate();
        }

        /// <summary>
        /// Returns the live list, so changes made by the caller change this handler's selection
        /// state.
        /// </summary>
        public List<int> GetListIndexSelectedBlocks()
        {
            return listIndexSelectedBlocks;
        }

        public List<int> GetListIndexSelectedConnections()
        {
            return listIndexSelectedConnections;
        }

        /// <summary>
        /// Scans the break points of every cached connection, selected or not, and returns the
        /// largest scaled X; -1 when there are no points.
        /// </summary>
        public int GetMaxXOfSelectedConnection()
        {
            var max = -1;
            foreach (var cGraph in listConnections)
            {
                foreach (var p in cGraph.Model.BreakPoints)
                {
                    var y = FbViewerCommon.GetIntValueScale(p.X, scaleFactor);
                    if (y > max)
                        max = y;
                }
            }

            return max;
        }

        /// <summary>
        /// Smallest scaled X over all cached connections; int.MaxValue when there are no points.
        /// </summary>
        public int GetMinXOfSelectedConnection()
        {
            var min = int.MaxValue;
            foreach (var cGraph in listConnections)
            {
                foreach (var p in cGraph.Model.BreakPoints)
                {
                    var y = FbViewerCommon.GetIntValueScale(p.X, scaleFactor);
                    if (y < min)
                        min = y;
                }
            }

            return min;
        }

        /// <summary>
        /// Largest scaled Y over all cached connections; -1 when there are no points.
        /// </summary>
        public int GetMaxYOfSelectedConnection()
        {
            var max = -1;
            foreach (var cGraph in listConnections)
            {
                foreach (var p in cGraph.Model.BreakPoints)
                {
                    var y = FbViewerCommon.GetIntValueScale(p.Y, scaleFactor);
                    if (y > max)
                        max = y;
                }
            }

            return max;
        }

        /// <summary>
        /// Smallest scaled Y over all cached connections; int.MaxValue when there are no points.
        /// </summary>
        public int GetMinYOfSelectedConnection()
        {
            var min = int.MaxValue;
            foreach (var cGraph in listConnections)
            {
                foreach (var p in cGraph.Model.BreakPoints)
                {
                    var y = FbViewerCommon.GetIntValueScale(p.Y, scaleFactor);
                    if (y < min)
                        min = y;
                }
            }

            return min;
        }

        /// <summary>
        /// A new list with block IDs followed by connection IDs; region IDs are not included.
        /// </summary>
        public List<int> GetListIndexSelectedPlcObjects()
        {
            List<int> result = new List<int>();
            result.AddRange(listIndexSelectedBlocks);
            result.AddRange(listIndexSelectedConnections);
            return result;
        }

        /// <summary>
        /// Redraws each cached block and moves all connection ends onto its contacts, then repaints
        /// once.
        /// </summary>
        public void CheckAllCoordinatesConnections()
        {
            foreach (var block in listFBBlocks)
            {
                UpdateConnectionsPointsToBlock(block);
            }
            raiseInvalidate();
        }

        /// <summary>
        /// Passes each block's Left through GetCoordinateInGrid with 30 and its Top with 15. It
        /// neither redraws nor moves connection ends, so callers follow up with a redraw such as
        /// CheckAllCoordinatesConnections.
        /// </summary>
        public void AlignBlocks()
        {
            foreach (var block in listFBBlocks)
            {
                block.Left = FBComponentsCommon.GetCoordinateInGrid(
                    block.Left,
                    0,
                    30,
                    scaleFactor);
                block.Top = FBComponentsCommon.GetCoordinateInGrid(
                    block.Top,
                    0,
                    15,
                    scaleFactor);
            }
        }

        /// <summary>
        /// Nudges the selected regions by one grid step of 10 pixels times the scale, for example
        /// 12 pixels at scale 1.25 after truncation, by faking a drag from the start point. Passing
        /// false keeps blocks that are selected themselves from being moved through their region.
        /// </summary>
        public void MoveSelectedRegionsOnGrid(MoveSelectedBlocksOnGridDirection direction, int startX, int startY)
        {
            int oneStep = (int)(10 * scaleFactor);
            if (direction == MoveSelectedBlocksOnGridDirection.Up)
            {
                MoveSelectedRegion(startX, startY - oneStep, startX, startY, false);
            }
            else if (direction == MoveSelectedBlocksOnGridDirection.Left)
            {
                MoveSelectedRegion(startX - oneStep, startY, startX, startY,false);
            }
            else if (direction == MoveSelectedBlocksOnGridDirection.Right)
            {
                MoveSelectedRegion(startX + oneStep, startY, startX, startY,false);
            }
            else if (direction == MoveSelectedBlocksOnGridDirection.Down)
            {
                MoveSelectedRegion(startX, startY + oneStep, startX, startY,false);
            }
        }
        
        /// <summary>
        /// Same one-step nudge applied to the selected blocks through MoveSelectedObjects;
        /// direction values other than the four listed do nothing.
        /// </summary>
        public void MoveSelectedBlocksOnGrid(MoveSelectedBlocksOnGridDirection direction, int startX, int startY)
        {
            int oneStep = (int) (10*scaleFactor);
            if (direction == MoveSelectedBlocksOnGridDirection.Up)
            {
                MoveSelectedObjects(startX, startY - oneStep, startX, startY);
            }
            else if (direction == MoveSelectedBlocksOnGridDirection.Left)
            {
                MoveSelectedObjects(startX - oneStep, startY, startX, startY);
            }
            else if (direction == MoveSelectedBlocksOnGridDirection.Right)
            {
                MoveSelectedObjects(startX + oneStep, startY, startX, startY);
            }
            else if (direction == MoveSelectedBlocksOnGridDirection.Down)
            {
                MoveSelectedObjects(startX, startY + oneStep, startX, startY);
            }
        }
        
        /// <summary>
        /// For each connection touching the block, finds the block at its other end. If that block
        /// is selected the connection takes the new state, otherwise it is deselected. Selecting A
        /// then B selects the A to B link; deselecting A then drops it.
        /// </summary>
        private void updateConnectSelectStateByBlock(int indexBlock, bool select)
        {
            foreach (var connection in listConnections)
            {
                if (connection.Model.InputBlockIndex.Equals(indexBlock) ||
                    connection.Model.OutputBlockIndex.Equals(indexBlock))
                {
                    BlockGraph linkBlock = null;
                    string errorString = "";
                    // The input side is tested first, so a connection from the block back to
                    // itself takes this branch.
                    if (connection.Model.InputBlockIndex.Equals(indexBlock))
                    {
                        linkBlock = plcModelHandler.GetBlockByIndex(connection.Model.OutputBlockIndex);
                        errorString = "Некорректная ссылка у блока с индексом: " + indexBlock + ", связь с индексом: " +
                                      connection.ModelPlcObject.ID +
                                      ", на объект (OutputBlock) с индексом: " + connection.Model.OutputBlockIndex +
                                      ". Процесс не может быть завершен";
                    }
                    else if (connection.Model.OutputBlockIndex.Equals(indexBlock))
                    {
                        linkBlock = plcModelHandler.GetBlockByIndex(connection.Model.InputBlockIndex);
                        errorString = "Некорректная ссылка у связи с индексом: " + connection.ModelPlcObject.ID +
                                      ", на объект (InputBlock) с индексом: " + connection.Model.InputBlockIndex +
                                      ". Процесс не может быть завершен";
                    }

                    // When the other end cannot be found, an error naming the block, connection
                    // and missing IDs is shown and that connection is skipped.
                    if (linkBlock == null)
                    {
                        FbViewerCommon.ShowErrorMessage("Ошибка!", errorString);
                        continue;
                    }

                    if (linkBlock.Selected)
                    {
                        ChangeSelectStateConnection(connection, select, false, true);
                    }
                    else
                    {
                        ChangeSelectStateConnection(connection, false, false, true);
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when the selection or handle visibility actually differs. It then updates the
        /// flags, optionally redraws, keeps listIndexSelectedConnections without duplicates, and
        /// always raises the selection event. A null connection shows an error and changes nothing.
        /// </summary>
        public void ChangeSelectStateConnection(ConnectionGraph connection, bool select, bool showFracturePoints, bool draw)
        {
            if (connection == null)
            {
                FbViewerCommon.ShowErrorMessage("Ошибка!", "Пустая ссылка на связь! Действие отменено.");
                return;
            }
            // The single & operators give the same result as && here; the four terms cover a
            // selection change in either direction and a handle visibility change in either
            // direction.
            if (connection.Selected && !select ||
                !connection.Selected & select ||
                connection.ShowAdjustSizeOfFracture && !showFracturePoints ||
                !connection.ShowAdjustSizeOfFracture & showFracturePoints)
            {
                connection.Selected = select;
                connection.ShowAdjustSizeOfFracture = showFracturePoints;

                if (draw)
                    connection.Draw(scaleFactor, componentsSettings);

                if (select)
                {
                    if (!listIndexSelectedConnections.Contains(connection.Model.ID))
                        listIndexSelectedConnections.Add(connection.Model.ID);
                }
                else
                {
                    listIndexSelectedConnections.Remove(connection.Model.ID);
                }
                raiseChangeSelectStatePlcObjects();
            }
            
            
        }
        
        /// <summary>
        /// For each input, a hit sets its hover flag and records it as contactInputSelect with the
        /// block ID and the input's position i; a contact that loses the mouse is cleared. The
        /// block is drawn once at the end when any flag changed.
        /// </summary>
        private void CheckAllInputs(ref BlockGraph block, int x, int y, int deltaX, int deltaY)
        {
            bool needDraw = false;
            for (int i = 0; i < block.Inputs.Count; i++)
            {
                ContactGraph input = null;
                if (block.Inputs[i] != null)
                {
                    input = block.Inputs[i];
                    
                }

                if (input.CheckMouse(x, y, scaleFactor, deltaX, deltaY))
                {
                    input.MouseEnter = true;
                    contactInputSelect = input;
                    idBlockInput = block.Model.ID;
                    idContactBlockInput = i;
                    needDraw = true;
                }
                else if (input.MouseEnter)
                {
                    input.MouseEnter = false;
                    contactInputSelect = null;
                    needDraw = true;
                }
            }

            if (needDraw)
            {
                block.Draw(scaleFactor, componentsSettings);
                raiseInvalidate();
            }
        }

        /// <summary>
        /// Output counterpart of CheckAllInputs, writing contactOutputSelect, idBlockOutput and
        /// idContactBlockOutput.
        /// </summary>
        private void CheckAllOutputs(ref BlockGraph block, int x, int y, int deltaX, int deltaY)
        {
            bool needDraw = false;
            for (int i = 0; i < block.Outputs.Count; i++)
            {
                ContactGraph input = null;
                if (block.Outputs[i] != null)
                {
                    input = block.Outputs[i];
                }

                if (input.CheckMouse(x, y, scaleFactor, deltaX, deltaY))
                {
                    input.MouseEnter = true;
                    contactOutputSelect = input;
                    idBlockOutput = block.Model.ID;
                    idContactBlockOutput = i;
                    needDraw = true;
                }
                else if (input.MouseEnter)
                {
                    input.MouseEnter = false;
                    contactOutputSelect = null;
                    needDraw = true;
                }
            }

            if (needDraw)
            {
                block.Draw(scaleFactor, componentsSettings);
                raiseInvalidate();
            }
        }

        /// <summary>
        /// Uses only the MouseEnter flags set earlier by the contact checks, without any geometry
        /// test. Blocks are scanned from the end of the list and outputs before inputs, and the
        /// first flagged contact is returned, or null.
        /// </summary>
        public ContactGraph CheckMouseOnContact(int x, int y, int deltaX, int deltaY)
        {
            for (int j = listFBBlocks.Count - 1; j >= 0; j--)
            {
                BlockGraph block = listFBBlocks[j];
                foreach (var contact in block.Outputs)
                {
                    if (contact.MouseEnter)
                        return contact;
                }

                foreach (var contact in block.Inputs)
                {
                    if (contact.MouseEnter)
                        return contact;
                }
            }

            return null;
        }


        /// <summary>
        /// Marks a block verified only when every input and output contact is connected; one free
        /// contact clears the flag and stops the scan. The block ID is used as an index into the
        /// storage object list.
        /// </summary>
        private void CheckBlockForAllConnections(int indexBlock)
        {
            var listAllBlocks = plcModelHandler.GetListPlcObjectsGraph();
            if (listAllBlocks[indexBlock] is BlockGraph)
            {
                BlockGraph block = (BlockGraph)listAllBlocks[indexBlock];
                block.IsVerify = true;
                foreach (var input in block.Inputs)
                {
                    if (input.ModelContact.IsConnect == false)
                    {
                        block.IsVerify = false;
                        return;
                    }
                }
                foreach (var output in block.Outputs)
                {
                    if (output.ModelContact.IsConnect == false)
                    {
                        block.IsVerify = false;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when no cached connection already ends at this input block and contact
        /// pair. Only the input pair is compared, so several connections may share one output
        /// contact.
        /// </summary>
        private bool CheckForExistConnection(int idBlockInput, int idContactBlockInput, int idBlockOutput, int idContactBlockOutput)
        {
            foreach (var connectionGraph in listConnections)
            {
                Connection connection = connectionGraph.ModelPlcObject as Connection;
                if (connection == null)
                {
                    // A connection graph whose model is not a Connection produces a message and is
                    // skipped.
                    MessageBox.Show("Ошибка определения корректности связи.");
                    continue;
                }

                if (connection.InputBlockIndex == idBlockInput &&
                    connection.InputContactIndex == idContactBlockInput)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Clears the hover of the current ActiveBlock, redraws it and requests a repaint; nothing
        /// happens without one.
        /// </summary>
        private void blockMouseEnterToNull()
        {
            if (ActiveBlock != null)
            {
                ActiveBlock.MouseEnter = false;
                ActiveBlock.Draw(scaleFactor, componentsSettings);
                raiseInvalidate();
                ActiveBlock = null;
            }
        }

        /// <summary>
        /// Also raises ActiveRegionDisabled, with null event args, so the host learns the region
        /// hover ended.
        /// </summary>
        private void regionMouseEnterToNull()
        {
            if (ActiveRegion != null)
            {
                ActiveRegion.MouseEnter = false;
                ActiveRegion.Draw(scaleFactor, componentsSettings);
                raiseInvalidate();
                ActiveRegion = null;
                ActiveRegionDisabled?.Invoke(this, null);
            }
        }

        /// <summary>
        /// contact only guards the call; the match uses the stored block and contact indices of the
        /// input or output side. The last matching connection wins and is selected with its
        /// fracture handles shown.
        /// </summary>
        private void CheckContactClick(ContactGraph contact, bool input, bool showAdjustSize)
        {
            if (contact != null)
            {
                foreach (var connectionGraph in plcModelHandler.GetListConnections())
                {
                    Connection connection = connectionGraph.ModelPlcObject as Connection;
                    if (input)
                    {
                        if (connection.InputBlockIndex == idBlockInput && connection.InputContactIndex == idContactBlockInput)
                            connectionSelect = connectionGraph;
                    }
                    else
                    {
                        if (connection.OutputBlockIndex == idBlockOutput && connection.OutputContactIndex == idContactBlockOutput)
                            connectionSelect = connectionGraph;
                    }
                }

                if (connectionSelect != null)
                {
                    ChangeSelectStateConnection(connectionSelect, true, true, true);

                    raiseInvalidate();
                }
            }
        }

        /// <summary>
        /// The owning block is redrawn by using idBlockInput as an index into the storage object
        /// list.
        /// </summary>
        private void ResetInputContact()
        {
            if (contactInputSelect != null)
            {
                contactInputSelect.MouseEnter = false;
                contactInputSelect.Selected = false;
                contactInputSelect = null;
                plcModelHandler.GetListPlcObjectsGraph()[idBlockInput].Draw(scaleFactor, componentsSettings);
            }
        }

        /// <summary>
        /// Output counterpart of ResetInputContact, redrawing the block found by idBlockOutput.
        /// </summary>
        private void ResetOutputContact()
        {
            if (contactOutputSelect != null)
            {
                contactOutputSelect.MouseEnter = false;
                contactOutputSelect.Selected = false;
                contactOutputSelect = null;
                plcModelHandler.GetListPlcObjectsGraph()[idBlockOutput].Draw(scaleFactor, componentsSettings);
            }
        }

        /// <summary>
        /// Raises NeedInvalidate with null event args; nothing happens when no handler is attached.
        /// </summary>
        private void raiseInvalidate()
        {
            if (NeedInvalidate != null)
            {
                NeedInvalidate(this, null);
            }
        }

        /// <summary>
        /// Raises ChangeSelectedPlcObjects with null event args when a handler is attached.
        /// </summary>
        private void raiseChangeSelectStatePlcObjects()
        {
            if (ChangeSelectedPlcObjects != null)
            {
                ChangeSelectedPlcObjects(this, null);
            }
        }

        /// <summary>
        /// Picks a connection from a click in screen pixels in three stages: a bounding-box filter,
        /// then hit bands along the segments with a break point fallback, then cycling. A repeated
        /// click on overlapping links walks through them. Connections A and B give A first, then B,
        /// then A again, because DeactivateConnectionSelect stores the previous pick.
        /// </summary>
        public void CheckConnectionSelect(int x, int y, int horizScrollBar, int vertScrollBar)
        {
            DeactivateConnectionSelect();
            List<ConnectionGraph> selectConns = new List<ConnectionGraph>();
            foreach (var connectionGraph in listConnections)
            {
                // The connection's Left and Top are shifted by the scroll offsets; a miss on this
                // box skips the finer tests for that connection.
                int left = connectionGraph.Left - horizScrollBar;
                int top = connectionGraph.Top - vertScrollBar;
                int width = connectionGraph.Width;
                int height = connectionGraph.Height;
                Rectangle connect = new Rectangle(left,top,width,height);
                if (connect.Contains(x, y))
                {
                    selectConns.Add(connectionGraph);
                }
            }

            if (selectConns.Count <= 0)
                return;

            List<ConnectionGraph> resultConns = new List<ConnectionGraph>();
            foreach (var selectConn in selectConns)
            {
                List<Rectangle> rects = new List<Rectangle>();
                for (int j = 0; j < selectConn.Model.BreakPoints.Count - 1; j++)
                {
                    var p1 = selectConn.Model.BreakPoints[j];
                    var p2 = selectConn.Model.BreakPoints[j + 1];
                    var minX = (FbViewerCommon.GetIntValueScale((p1.X < p2.X ? p1.X : p2.X), scaleFactor)) - horizScrollBar;
                    var minY = (FbViewerCommon.GetIntValueScale((p1.Y < p2.Y ? p1.Y : p2.Y), scaleFactor)) - vertScrollBar;
                    var maxX = (FbViewerCommon.GetIntValueScale((p1.X > p2.X ? p1.X : p2.X), scaleFactor)) - horizScrollBar;
                    var maxY = (FbViewerCommon.GetIntValueScale((p1.Y > p2.Y ? p1.Y : p2.Y), scaleFactor)) - vertScrollBar;
                    // Vertical and horizontal segments get a band 7 pixels wide, 3 on each side of
                    // the line. A vertical segment from (100,20) to (100,80) at scale 1 with no
                    // scroll gives the rectangle (97,17,7,66). Slanted segments get no band.
                    if (p1.X == p2.X)
                    {
                        Rectangle rectX = new Rectangle(minX - 3, minY - 3, 7, (maxY - minY) + 6);
                        rects.Add(rectX);
                    }
                    if (p1.Y == p2.Y)
                    {
                        Rectangle rectY = new Rectangle(minX - 3, minY - 3, (maxX - minX) + 6, 7);
                        rects.Add(rectY);
                    }
                }

                bool existSelect = false;
                foreach (var rect in rects)
                {
                    if (rect.Contains(x, y))
                    {
                        resultConns.Add(selectConn);
                        existSelect = true;
                    }
                }

                // A click on a break point handle outside every band still selects the connection.
                if (existSelect == false)
                {
                    if (CheckConnectionOnHitBreakPoint(selectConn.Model, x, y, horizScrollBar, vertScrollBar) > -1)
                    {
                        resultConns.Add(selectConn);
                    }
                }
            }

            if (resultConns.Count <= 0)
                return;

            int indexNext = 0;
            for (int j = 0; j < resultConns.Count; j++)
            {
                if (resultConns[j] == prevConnectionSelect)
                {
                    indexNext = j + 1;
                    break;
                }
            }

            // indexNext passes the end of the list when the previous pick was last, and the choice
            // then wraps to the first entry; it is also the first entry when the previous pick is
            // not among the hits.
            connectionSelect = indexNext < resultConns.Count ? resultConns[indexNext] : resultConns[0];

            ChangeSelectStateConnection(connectionSelect, true, true, true);
            raiseInvalidate();
        }

        /// <summary>
        /// Collects the selected blocks' z-orders, sorted so the one nearest the target end comes
        /// first (descending for forward moves). A block already at the extreme, and each block
        /// directly behind an unmovable one, is dropped, so a packed group at the end stays as it
        /// is. The rest are returned in that order.
        /// </summary>
        private List<BlockGraph> GetBlocksForMoveOnStep(ZOrderDirection direction)
        {
            List<BlockGraph> sortFBBlocks = new List<BlockGraph>();
            List<int> zOrders = new List<int>();
            List<bool> validZOrders = new List<bool>();

            foreach (var index in listIndexSelectedBlocks)
            {
                BlockGraph block = plcModelHandler.GetBlockByIndex(index);
                zOrders.Add(block.Model.ZOrder);
                validZOrders.Add(true);
            }

            zOrders.Sort((zOrder1, zOrder2) =>
            {
                if (direction == ZOrderDirection.StepToForward || direction == ZOrderDirection.ToForward)
                    return -zOrder1.CompareTo(zOrder2);
                return zOrder1.CompareTo(zOrder2);
            });

            int extremeZOrder = (direction == ZOrderDirection.StepToForward || direction == ZOrderDirection.ToForward)
                ? plcModelHandler.GetMaxZOrder()
                : plcModelHandler.GetMinZOrder();
            // With z-orders 0 to 5 and forward over selected 5, 4 and 2: 5 equals the maximum and
            // is dropped; the next forward from 4 is 5, which was dropped, so 4 is dropped; the
            // next from 2 is 3, so 2 stays.
            for (int i = 0; i < zOrders.Count; i++)
            {
                if (i == 0 && zOrders[i] == extremeZOrder)
                {
                    validZOrders[i] = false;
                }

                if (i > 0 && GetNextZOrder(zOrders[i], direction) == zOrders[i - 1] && validZOrders[i - 1] == false)
                    validZOrders[i] = false;
            }

            for (int i = validZOrders.Count - 1; i >= 0; i--)
            {
                if (validZOrders[i] == false)
                    zOrders.RemoveAt(i);
            }

            foreach (var zOrder in zOrders)
            {
                // Each remaining z-order is mapped back to a block, which assumes z-orders are
                // unique among blocks.
                sortFBBlocks.Add(plcModelHandler.GetBlockByZOrder(zOrder));
            }

            return sortFBBlocks;
        }

        /// <summary>
        /// Returns the nearest z-order strictly beyond curZOrder in the given direction, or -1 when
        /// none exists. With blocks at 0, 2 and 5 and curZOrder 2, forward gives 5 and back gives
        /// 0; from 5 forward gives -1.
        /// </summary>
        private int GetNextZOrder(int curZOrder, ZOrderDirection direction)
        {
            int resultZOrder = -1;
            int extremeZOrder = (direction == ZOrderDirection.StepToBack || direction == ZOrderDirection.ToBack)
                ? plcModelHandler.GetMinZOrder()
                : plcModelHandler.GetMaxZOrder();
            // The search bound starts at the far extreme and narrows each time a closer z-order is
            // found, so the scan order of listFBBlocks does not affect the result.
            int currentZOrder = extremeZOrder;

            for (int i = 0; i < listFBBlocks.Count; i++)
            {
                if (direction == ZOrderDirection.StepToBack || direction == ZOrderDirection.ToBack)
                {
                    if (listFBBlocks[i].Model.ZOrder < curZOrder && listFBBlocks[i].Model.ZOrder >= currentZOrder)
                    {
                        currentZOrder = listFBBlocks[i].Model.ZOrder;
                        resultZOrder = listFBBlocks[i].Model.ZOrder;
                    }
                }
                else if (direction == ZOrderDirection.StepToForward || direction == ZOrderDirection.ToForward)
                {
                    if (listFBBlocks[i].Model.ZOrder > curZOrder && listFBBlocks[i].Model.ZOrder <= currentZOrder)
                    {
                        currentZOrder = listFBBlocks[i].Model.ZOrder;
                        resultZOrder = listFBBlocks[i].Model.ZOrder;
                    }
                }
            }

            return resultZOrder;
        }

        /// <summary>
        /// The blocks to move are computed once, before any z-order changes, and then moved one by
        /// one in that order.
        /// </summary>
        public void ChangeZOrderOfSelectedBlocks(ZOrderDirection direction)
        {
            foreach (var block in GetBlocksForMoveOnStep(direction))
            {
                switch (direction)
                {
                    case ZOrderDirection.StepToBack:
                    case ZOrderDirection.StepToForward:
                        MoveZOrderOnStep(block, direction);
                        break;
                    case ZOrderDirection.ToBack:
                    case ZOrderDirection.ToForward:
                        MoveBlockToBackOrForward(block, direction);
                        break;
                }
            }
        }

        /// <summary>
        /// Gives the block its target z-order and shifts every block between the old and new values
        /// by one to close the gap. With z-orders 0 to 4 and a block at 1 brought forward to 4, the
        /// blocks at 2, 3 and 4 become 1, 2 and 3.
        /// </summary>
        private void MoveBlockToBackOrForward(BlockGraph block, ZOrderDirection direction)
        {
            int newZOrder = GetNewZorder(block, direction);
            if (newZOrder == block.Model.ZOrder)
                return;
            int prevZOrder = block.Model.ZOrder;
            block.Model.ZOrder = newZOrder;
            foreach (var b in listFBBlocks)
            {
                if (block != b)
                {
                    if (direction == ZOrderDirection.ToForward)
                    {
                        if (prevZOrder < b.Model.ZOrder && b.Model.ZOrder <= newZOrder)
                            b.Model.ZOrder--;
                    }

                    if (direction == ZOrderDirection.ToBack)
                    {
                        if (newZOrder <= b.Model.ZOrder && b.Model.ZOrder < prevZOrder)
                            b.Model.ZOrder++;
                    }
                }
            }
        }

        /// <summary>
        /// Starts from the maximum or minimum z-order and steps inward past every other selected
        /// block that already holds the current target, so selected blocks moved earlier keep their
        /// places. With a maximum of 4 and other selected blocks at 4 and 3, the target becomes 3,
        /// then 2.
        /// </summary>
        private int GetNewZorder(BlockGraph block, ZOrderDirection direction)
        {
            int newZOrder = direction == ZOrderDirection.ToForward
                ? plcModelHandler.GetMaxZOrder()
                : plcModelHandler.GetMinZOrder();
            var listSortZOrders = new List<BlockGraph>();

            foreach (var index in listIndexSelectedBlocks)
            {
                var tempBlock = plcModelHandler.GetBlockByIndex(index);
                if (block != tempBlock)
                    listSortZOrders.Add(tempBlock);
            }

            listSortZOrders.Sort((block1, block2) =>
            {
                // ToForward sorts descending and ToBack ascending, so the layer nearest the target
                // end is checked first.
                if (direction != ZOrderDirection.ToForward) return block1.Model.ZOrder.CompareTo(block2.Model.ZOrder);
                return -block1.Model.ZOrder.CompareTo(block2.Model.ZOrder);
            });

            for (int i = 0; i < listSortZOrders.Count; i++)
            {
                if (i == 0 && listSortZOrders[i].Model.ZOrder == newZOrder)
                {
                    newZOrder = direction == ZOrderDirection.ToForward ? newZOrder - 1 : newZOrder + 1;
                }
                else if (listSortZOrders[i].Model.ZOrder == newZOrder)
                {
                    newZOrder = direction == ZOrderDirection.ToForward ? newZOrder - 1 : newZOrder + 1;
                }
            }

            return newZOrder;
        }

        /// <summary>
        /// Swaps the block with its nearest neighbour in the given direction when that neighbour
        /// truly lies beyond it. GetBlocksForMoveOnStep has already dropped blocks with nothing
        /// beyond them.
        /// </summary>
        private void MoveZOrderOnStep(BlockGraph block, ZOrderDirection direction)
        {
            BlockGraph blockToSwap = GetBlockToSwap(block.Model.ZOrder, direction);
            if ((direction == ZOrderDirection.StepToBack && blockToSwap.Model.ZOrder < block.Model.ZOrder) ||
                (direction == ZOrderDirection.StepToForward && blockToSwap.Model.ZOrder > block.Model.ZOrder))
            {
                ChangeZOrder(block, blockToSwap);
            }
        }

        /// <summary>
        /// Exchanges the two blocks' z-orders, leaving every other block unchanged.
        /// </summary>
        private void ChangeZOrder(BlockGraph block1, BlockGraph block2)
        {
            int prevZorder = block1.Model.ZOrder;
            block1.Model.ZOrder = block2.Model.ZOrder;
            block2.Model.ZOrder = prevZorder;
        }

        /// <summary>
        /// The neighbour is looked up by the next z-order in the given direction.
        /// </summary>
        private BlockGraph GetBlockToSwap(int curZOrder, ZOrderDirection direction)
        {
            BlockGraph block1 = listFBBlocks[0];
            int zorder = GetNextZOrder(curZOrder, direction);
            return plcModelHandler.GetBlockByZOrder(zorder);
        }

        /// <summary>
        /// Sets the list CheckAllBlockMouseEnter uses for hit order; passing null falls back to
        /// listFBBlocks.
        /// </summary>
        internal void SetFBBlocksByZOrder(List<BlockGraph> listForPaintFBBlocks)
        {
            listFBBlocksByZorder = listForPaintFBBlocks;
        }

        /// <summary>
        /// The screen rectangle is in scaled pixels, so each block's model bounds are scaled before
        /// the test. A block at Left 100 with width 40 at scale 2 covers x 200 to 280 and is kept
        /// for a screen starting at x 270.
        /// </summary>
        public void UpdateListVisibleBlocks(List<BlockGraph> listForPaintFBBlocks,
            int leftBorder, int topBorder,
            int width, int height)
        {
            VisibleBlocks.Clear();
            Rectangle screenRect = new Rectangle(leftBorder, topBorder, width, height);
            foreach (var block in listForPaintFBBlocks)
            {
                int Id = block.Model.ID;
                Rectangle blockRect = new Rectangle(
                    FBComponentsCommon.GetIntValueScale(block.Left, scaleFactor),
                    FBComponentsCommon.GetIntValueScale(block.Top, scaleFactor),
                    FBComponentsCommon.GetIntValueScale(block.Width, scaleFactor),
                    FBComponentsCommon.GetIntValueScale(block.Height, scaleFactor));
                if (IntersectionRectangle(screenRect, blockRect))
                    VisibleBlocks.Add(block);
            }
        }

        /// <summary>
        /// Rectangle.Right and Bottom are Left + Width and Top + Height, and the comparisons are
        /// strict, so rectangles that only touch along an edge line still count as meeting, unlike
        /// Rectangle.IntersectsWith.
        /// </summary>
        private bool IntersectionRectangle(Rectangle r1, Rectangle r2)
        {
            if ((r1.Left > r2.Right) ||
                (r1.Right < r2.Left) ||
                (r1.Top > r2.Bottom) ||
                (r1.Bottom < r2.Top))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clears and redraws every region's Selected flag directly, without touching
        /// listIndexSelectedRegions or raising the selection event, so that list stays as it was
        /// until UpdateListSelectedObjects or the ChangeSelectState methods rebuild it.
        /// </summary>
        internal void ClearAllRegionSelection()
        {
            plcModelHandler.GetListRegions().ForEach(region =>
            {
                region.Selected = false;
                region.Draw(scaleFactor, componentsSettings);
            });
            raiseInvalidate();
        }

        /// <summary>
        /// The grid used by DrawGrid; replacing it affects later DrawGrid calls only.
        /// </summary>
        public GridGraph GridGraph
        {
            get => _gridGraph;
            set => _gridGraph = value;
        }

        /// <summary>
        /// Raised by regionMouseEnterToNull when the mouse leaves the hovered region.
        /// </summary>
        public event EventHandler ActiveRegionDisabled;

        #region Event
        /// <summary>
        /// Raised after graphs are redrawn so the host can repaint; the sender is this handler and
        /// the args are null.
        /// </summary>
        public event EventHandler NeedInvalidate;
        /// <summary>
        /// Raised when block, connection or region selection changes, sometimes once for a whole
        /// batch.
        /// </summary>
        public event EventHandler ChangeSelectedPlcObjects;
        #endregion

    }
}
