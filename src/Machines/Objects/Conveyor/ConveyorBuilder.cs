/*
 * Drives interactive conveyor placement: the player aims a grid box, presses build to start a
 * chain, rotates to turn a corner, and cancels to drop the last chain or the whole placement.
 * While building, OnUpdate stretches the last ChainData toward the aimed cell every frame, and
 * UpdateChainData re-expands all chains into the fixed beltDatas array and the tempGrid set. Every
 * CHAIN_REFRESH_INTERVAL seconds it re-checks validity, picks the line material and works out the
 * next cost. GenerateNetworkData hands a cloned ConveyorBuildInfo to a ConveyorBuildAction and
 * resets local state, and BuildFromNetworkData expands those chains and places one belt per cell.
 * beltBuildInfo.isBuilding is the mode most methods branch on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Mirror;
using Pumpkin.Conveyors;
using Pumpkin.Extensions;
using MessagePack;

[System.Serializable]
public partial class ConveyorBuilder : ProceduralBuilder
{
  public ConveyorBuildInfo beltBuildInfo;
  public static ConveyorVisuals prefabReference;
  public bool canBuildHere;
  public bool isReversed;
  public bool curAxisIsX;
  public float timeSinceLastUpdate;

  /// <summary>
  /// Start cell and yaw captured from the grid box while not building; reversed placement and
  /// GetTargetEndPt measure from them.
  /// </summary>
  public Vector3Int _initialPos;
  public int _initialRotation;

  /// <summary>
  /// Intervals in seconds, compared against timeSinceLastUpdate, which accumulates Time.deltaTime.
  /// </summary>
  public readonly float FULL_REFRESH_INTERVAL = 0.05f;
  public readonly float CHAIN_REFRESH_INTERVAL = 3f;

  /// <summary>
  /// Preview collections keyed by owner ID; SendTempBeltData stores the local previews here and
  /// ClearTempBelts zeroes an owner's per-type counts.
  /// </summary>
  public readonly Dictionary<string, BeltPreviewCollection> networkVisuals = new Dictionary<string, BeltPreviewCollection>();

  [SerializeField]
  public LineRenderer lineAxis;

  [Space(10)]
  public TempBeltData[] beltDatas;

  public int curBeltCount;
  public int lastRotation;

  /// <summary>
  /// StartNewChain records curBeltCount here each time a chain begins; the list is created on first
  /// use.
  /// </summary>
  public List<int> chainIndices;
  public List<Vector3Int> DEBUG_tempGrid;
  public List<int> DEBUG_heights;
  /// <summary>
  /// Cells covered by the current preview belts, rebuilt together with beltDatas.
  /// </summary>
  public readonly HashSet<Vector3Int> tempGrid = new HashSet<Vector3Int>();
  public readonly BeltPreviewCollection curBeltPreviews = new BeltPreviewCollection();

  [NonSerialized]
  public Vector3 endPoint;
  [NonSerialized]
  public Quaternion cachedRotation;
  [NonSerialized]
  public int myCurrentYawRotation;
  [NonSerialized]
  public PlayerBuilder.Perspective myCurrentPerspective;
  [NonSerialized]
  public bool useEndPoint;

  public GridInfo tempGridInfo;

  /// <summary>
  /// Bit flags written to myState.buildMask: metal for invalid placements or ones that cost metal,
  /// wood otherwise.
  /// </summary>
  public const int MetalMask = 1 << 2;
  public const int WoodMask = 1 << 3;

  public GridManager gm;
  public Transform gridBox;
  public Transform gridOffset;
  public int curYawRotation;
  public BuildingState myState = new BuildingState();
  public Material previewLine;
  public Material canBuildLine;
  public float placementHeight;
  public float basePlacementHeight;
  public Vector3 placementOffsetScale = Vector3.one;
  public Vector3 gridBoxVector = Vector3.one;
  public Vector3 intentOffsetFromHit;
  public Vector3 rotationIndependentOffset;
  public Vector3 refPoint;
  public Vector3 realPosition;
  public Vector3 finalPosition;
  public Vector3 v3;
  public Vector3 v3b;
  public Vector3 respectX;
  /// <summary>
  /// Caps the preview array, BeltResources.full and the streamed hologram slots alike.
  /// </summary>
  public const int FULL_SIZE = 256;

  public override int currentNumUnits
  {
    // Committed belts plus belts only previewed right now.
    get { return beltBuildInfo.curCount + curBeltCount; }
  }

  public override bool allowSnapping
  {
    get { return !isReversed; }
  }

  public override ref GridInfo curGridPlacement
  {
    // Reading this property has side effects: it may resize the grid box, records the start cell
    // and yaw while not building, and moves the box to the end point when useEndPoint is set. It
    // returns a reference to tempGridInfo, so a caller that assigns it to a local gets a snapshot.
    get
    {
      if (gridBox == null || beltBuildInfo.snapToGridVisual)
      {
        SetGridDimensions(gm.gridBox);
      }
      tempGridInfo = gm.GetState(gridBox.position, Quaternion.Euler(gridBox.localEulerAngles), gridBox.localScale);
      if (!beltBuildInfo.isBuilding)
      {
        _initialPos = gridBox.position.RoundToInt();
        _initialRotation = curYawRotation;
      }

      if (useEndPoint)
      {
        UpdateEndPoint(endPoint.RoundToInt());
      }
      return ref tempGridInfo;
    }
  }

  public override void OnReset()
  {
    if (curBeltPreviews != null)
      curBeltPreviews.haveReceivedState = false;
    useEndPoint = false;
  }

  public override void OnShow()
  {
    // UpdateEndPoint sets endPoint to the box cell, so both line ends start on the same point
    // until the end point moves.
    lineAxis.gameObject.SetActive(true);
    gridBox.localEulerAngles = new Vector3(0, curYawRotation, 0);
    UpdateEndPoint(Vector3Int.RoundToInt(gridBox.position));
    lineAxis.SetPosition(0, gridBox.position);
    lineAxis.SetPosition(1, endPoint);
  }

  public override bool OnBuildPress()
  {
    // A press while already building first resets the box to the chain start when reversed, pins
    // the end point to the box and republishes the previews.
    if (beltBuildInfo.isBuilding)
    {
      // if we want the offset position... we would write that here
      // we need a different "update end point"

      if (isReversed)
        gridBox.position = _initialPos;
      gridBox.localEulerAngles = new Vector3(0, curYawRotation, 0);
      UpdateEndPoint(Vector3Int.RoundToInt(gridBox.position));

      endPoint.Set(gridBox.position.x, gridBox.position.y, gridBox.position.z);
      SendTempBeltData();
    }

    if (myState.canBuild)
    {
      // make sure to reset the resource visuals to prepare
      // for building the next one...
      Player.instance.builder.resourceVisualPerPlayer.CreateNewEmptyModelsForPhysicalRes(Player.instance.builder);

      // Each accepted press appends a straight one-cell chain at the box and resets beltDatas to
      // that single belt; the next UpdateChainData re-expands every chain over it.
      beltBuildInfo.isBuilding = true;
      // our grid position was updated by postbuild
      // so we need to cache this value here AFTER POSTBUILD
      // so its updated
      lastRotation = curYawRotation;
      beltBuildInfo.chainData.Add(new ConveyorBuildInfo.ChainData()
      {
        start = gridBox.position.RoundToInt(),
        shape = ConveyorInstance.BeltShape.Straight,
        count = 1,
        rotation = curYawRotation,
      });
      curBeltCount = 1;
      Array.Clear(beltDatas, 0, FULL_SIZE);
      beltDatas[0] = new TempBeltData()
      {
        pos = gridBox.position.RoundToInt(),
        rot = curYawRotation,
        shape = ConveyorInstance.BeltShape.Straight
      };
      StartNewChain();
    }

    // Always reports the press as handled, whether or not a chain was started.
    return true;
  }


  public override void OnRotate()
  {
    // Turns a quarter turn clockwise, wrapping 270 back to 0.
    curYawRotation = myCurrentYawRotation = (myCurrentYawRotation + 90) % 360;
    if (beltBuildInfo.isBuilding)
    {
      curAxisIsX = !curAxisIsX;
      if (curAxisIsX)
      {
        InputHandler.instance.myIntent.rotateAroundY.ToggleZero();
      }
      else
      {
        InputHandler.instance.myIntent.rotateAroundX.ToggleZero();
      }
      //start new chain:
      StartNewChain();
      UpdateChainData();
      //start a new chain, and add our last axis change
      // to be a part of that chain...
      // for when we apply the new rotation
      var startRot = lastRotation;
      lastRotation = curYawRotation;


      gridBox.localEulerAngles = new Vector3(0, curYawRotation, 0);
      var turned = beltBuildInfo.chainData[beltBuildInfo.chainData.Count - 1];
      // Read before count is lowered, so this is the old chain's end cell; if the chain had count
      // 4, it now keeps 3 and the new rotated chain starts on that fourth cell, which becomes the
      // corner.
      var turnAt = beltBuildInfo.GetLastPoint().ToVector3Int();
      turned.count--;
      beltBuildInfo.chainData[beltBuildInfo.chainData.Count - 1] = turned;
      beltBuildInfo.chainData.Add(new ConveyorBuildInfo.ChainData()
      {
        start = turnAt,
        shape = ConveyorInstance.BeltShape.Straight,
        count = 1,
        rotation = curYawRotation,
      });

      StartNewChain();

      //after we've added the chain data, we need to include the last rotation in the system...
      var rotated = beltBuildInfo.chainData[beltBuildInfo.chainData.Count - 1];
      rotated.ApplyRotationBefore(startRot);
      beltBuildInfo.chainData[beltBuildInfo.chainData.Count - 1] = rotated;
      UpdateChainData();
      ClearTempBelts(beltBuildInfo.ownerID);
    }
    else
    {
      // on rotate we also have to update our offsets =/
      curAxisIsX = !curAxisIsX;
      if (curAxisIsX)
      {
        InputHandler.instance.myIntent.rotateAroundY.ToggleZero();
      }
      else
      {
        InputHandler.instance.myIntent.rotateAroundX.ToggleZero();
      }
      gridBox.localEulerAngles = new Vector3(0, curYawRotation, 0);
      // PreBuild stores the box position in refPoint before PostBuild resizes the box around it,
      // so the pair must stay in this order.
      PreBuild();
      _initialPos = gridBox.position.RoundToInt();
      gridBox.localEulerAngles = new Vector3(0, curYawRotation, 0);
      intentOffsetFromHit = Vector3.zero;
      _initialRotation = curYawRotation;
      // The cached rotation combines perspective, yaw and the current X-axis rotation intent.
      cachedRotation = PlayerBuilder.GetRotationFromPerspective(myCurrentPerspective, myCurrentYawRotation, InputHandler.instance.myIntent.rotateAroundX.Get<ItemIntentData>());
      useEndPoint = false;
      PostBuild();
      useEndPoint = true;
    }
  }

  public override bool OnCancel()
  {
    // Cancel steps back one level: from free aiming to the default placement, from end-point
    // placement to anchoring at the start cell, and while building it drops the last chain or the
    // whole placement.
    if (!useEndPoint)
    {
      // if were not using our custom placement, aka  
      // resetting back to the default
      PreBuild();
      _initialPos = gridBox.position.RoundToInt();
      intentOffsetFromHit = Vector3.zero;
      _initialRotation = curYawRotation;
      useEndPoint = true;
      isReversed = false;
      PostBuild();
    }
    else if (!beltBuildInfo.isBuilding)
    {
      // if its just initial placement mode of the belt...
      // transition to using an end point...
      _initialPos = _initialPos.RoundToInt();
      useEndPoint = true;
      _initialRotation = curYawRotation;
      endPoint = _initialPos;
      // set the line position to be above the ground like the grid box is 
      // and to reset the box...
      var y = gridBox.position.y;
      gridBox.position = new Vector3(_initialPos.x, _initialPos.y, _initialPos.z);
      // The line start keeps the box's previous height while the box itself moves to the start
      // cell.
      lineAxis.SetPosition(0, new Vector3(_initialPos.x, y, _initialPos.z));

      rotationIndependentOffset = default;
      lineAxis.SetPosition(1, gridBox.position);
      UpdateChainData();
      isReversed = false;

      //and update our state data...
      PostBuild();
    }
    else
    {
      // otherwise we're in the process of building a belt chain and we should
      // cancel the last belt chain in progress...
      if (beltBuildInfo.chainData.Count > 1)
      {
        // CancelLastChain reads the chain before the removed one, so it is only reached with at
        // least two chains.
        CancelLastChain();
      }
      else
      {
        //if you cancel on the first belt, completely cancel placement
        beltBuildInfo.isBuilding = false;
        // Cancelling the only chain throws away the whole placement and re-snaps the box and line
        // through OnShow.
        beltBuildInfo.chainData.Clear();
        beltBuildInfo.curCount = 0;
        UpdateChainData();
        beltBuildInfo.snapToGridVisual = true;
        OnShow();
      }
    }

    // Previews are republished after every cancel path, and the method always returns true.
    SendTempBeltData();
    return true;
  }

  public override void OnUpdate()
  {
    // Read before base.OnUpdate runs, so this is the gridMin cached by the last curGridPlacement
    // read.
    Vector3Int aimed = tempGridInfo.gridMin;
    base.OnUpdate();

    timeSinceLastUpdate += Time.deltaTime;
    // Once the slow refresh is overdue, the previews are cleared every frame; while building,
    // UpdateChainData below refills them from the chains in the same frame.
    if (timeSinceLastUpdate > FULL_REFRESH_INTERVAL)
    {
      EmptyTempbeltData();
    }

    if (beltBuildInfo.isBuilding)
    {
      var chain = beltBuildInfo.chainData[beltBuildInfo.chainData.Count - 1];
      var step = Vector3Int.RoundToInt(Quaternion.Euler(0, chain.rotation, 0) * Vector3.forward);
      var toAim = aimed - chain.start;
      // Projects the aim offset onto the chain direction and adds 1: with rotation 90 the step is
      // (1,0,0), so start (2,0,5) and aim (6,0,5) give 4·1+1 = 5 belts, and aiming behind the
      // start clamps to 1.
      chain.count = Mathf.Max(1, toAim.x * step.x + toAim.z * step.z + 1);
      beltBuildInfo.chainData[beltBuildInfo.chainData.Count - 1] = chain;
      endPoint = aimed;
      UpdateChainData();
    }
    else
    {
      // Before building starts, the box just follows the aim and canBuild comes straight from the
      // world grid.
      gridBox.position = aimed;
      myState.canBuild = CheckCanBuildMachine(ref tempGridInfo);
    }

    // Validity, materials and cost are re-evaluated only on this slower cycle, which also resets
    // the timer.
    if (timeSinceLastUpdate > CHAIN_REFRESH_INTERVAL)
    {
      timeSinceLastUpdate = 0;

      GridInfo gridInfo = curGridPlacement;
      canBuildHere = CheckBuildIsValid(ref gridInfo);

      // set the material for the build placer =>
      // maybe this should happen in "getState"
      if (!canBuildHere)
      {
        // the non-traditional "red transparent"color
        myState.buildMask = MetalMask;
        lineAxis.material = previewLine;
      }
      else if (gridInfo.requiredResource.metalCost > 0)
      {
        myState.buildMask = MetalMask;
        lineAxis.material = previewLine;
      }
      else
      {
        myState.buildMask = WoodMask;
        lineAxis.material = canBuildLine;
      }


      bool canBuild = beltBuildInfo.CanBuild(gridInfo.requiredResource);
      bool fullInv = beltBuildInfo.resources.full;

      foreach (var vis in networkVisuals.Values)
      {
        // Reversed placement always shows as valid; otherwise the placement and grid checks must
        // both pass.
        vis.isValidBuild = isReversed || (canBuildHere && myState.canBuild);
        vis.hasInventory = canBuild && (isReversed || !fullInv);
      }

      if (beltBuildInfo.isBuilding)
      {
        // if you CAN continue building
        if (isReversed || curBeltCount > 0)
        {
          // Reads as: not full, and either reversed, or belts are previewed with both placement
          // checks and affordability passing.
          myState.isValidBuild = !fullInv && (isReversed || curBeltCount > 0 && (canBuildHere && myState.canBuild) && canBuild);
        }
        // if you cant continue building
        else
        {
          myState.isValidBuild = beltBuildInfo.TestResourcesAvailable(gridInfo.requiredResource) && canBuildHere;
        }
      }
      else
      {
        myState.isValidBuild = canBuildHere && beltBuildInfo.TestResourcesAvailable(gridInfo.requiredResource);
      }

      // this logic is trying to determine what the cost of the next thing might be...
      if (isReversed)
      {
        // In reverse mode the next cost is the total spread evenly over the previewed belts.
        var cost = GetRequiredResourcesForMachine(ref gridInfo);
        beltBuildInfo.nextCost = cost.inventory;
      }
      else
      {
        // Spreads the required resource over the belts still left to place: quantity 10 with 3
        // committed and 2 previewed divides by 5, and Max keeps the divisor at least 1.
        var cost = gridInfo.requiredResource / Mathf.Max(1, beltBuildInfo.quantity - beltBuildInfo.curCount - curBeltCount);
        beltBuildInfo.nextCost = cost.inventory;
        if (cost.metalCost > Player.instance.inventory.metalResources)
        {
          // these should just be virtual resources... 
          // but don't let this edge case accidentally hurt us...
          beltBuildInfo.nextCost.metalCost = Player.instance.inventory.metalResources == 0 ? 1 : 0;
        }
      }

      // to update the visuals...
      beltBuildInfo.snapToGridVisual = !beltBuildInfo.isBuilding;
    }
  }

  public void CancelLastChain()
  {
    // Goes back to the yaw of the chain that is now last.
    curYawRotation = lastRotation;
    EmptyTempbeltData();
    beltBuildInfo.chainData.RemoveAt(beltBuildInfo.chainData.Count - 1);

    int numRemoved = 0;
    // Walks resources down from the last committed one and refunds orphans until the first
    // non-orphan; with chains now totalling 5 points and curCount 7, indices 6 and 5 are refunded,
    // leaving curCount 5.
    for (int i = beltBuildInfo.curCount - 1; i >= 0; i--)
    {
      if (beltBuildInfo.IsOrphan(i))
      {
        Player.instance.inventory.Add1Resource(beltBuildInfo.resources[i]);
        beltBuildInfo.RemoveAt(i);
        numRemoved++;
      }
      else
      {
        break;
      }
    }

    beltBuildInfo.curCount -= numRemoved;

    // cache the current chain to reset
    curAxisIsX = !beltBuildInfo.chainData.Last().RotIsX();


    // try to rebuild the previous one if at all possible...
    if (numRemoved > 0)
    {
      ClearTempBelts(beltBuildInfo.ownerID);
      // should reset lastlocalpos and stuff...
      curBeltCount = 0;
      OnReset();
      // our dimensions are different - the box for the belt shrinks!
      // this is because "onreset" does "snap to grid visual" and checks if our current position is
      // different from our actual position... HACK!
      CleanupInstance(ref myHolo);
      UpdateChainData();

      var last = beltBuildInfo.chainData.Last();
      // need to rebuild the belts inside of the previous chain...
      var curVel = last.start;

      int totalCount = beltBuildInfo.curCount;
      // hmm??? I don't understand why this can be negative now
      if (last.count < 0)
      {
        totalCount++;
      }

      var hasMachineIds = beltBuildInfo.resources.HasMachineInfo();

      bool noBuild = false;
      // curCount is already lowered here, so this matches when as many resources were refunded as
      // remain; the loop below then stops on its first point and rebuilds nothing.
      if (numRemoved == beltBuildInfo.curCount) // all but one were removed...
      {
        totalCount = 1;
        noBuild = true;
      }
      else if (beltBuildInfo.fromBackwards)
      {
        totalCount--;
      }

      int curCount = 0;
      int numBuilt = 0;
      // The definition comes from the layer of a nested child, read as an index into the conveyor
      // definitions; it is null when that index is out of range.
      var machineDef = ConveyorDefinition.GetFromIndex((int)transform.GetChild(0).GetChild(0).GetChild(0).gameObject.layer);
      // generate build info for all chains below...
      for (int i = beltBuildInfo.chainData.Count - 1; i >= 0; i--)
      {
        var c = beltBuildInfo.chainData[i];
        ConveyorInstance.EnumerateChainPoints(c.start, c.shape, c.rotation, curVel, c.count, beltBuildInfo.direction, (pt) =>
        {
          if (noBuild)
            return IntActionReturn.Break;

          BuildHelperForSingleBelt(pt, beltBuildInfo, totalCount, machineDef, ref curCount, ref numBuilt, hasMachineIds, in c, false);

          // Stops once at least one belt was added and the walk reaches the end cell of the last
          // chain.
          if (curCount != 0 && pt == beltBuildInfo.GetLastPoint().ToVector3Int())
          {
            // were done...
            return IntActionReturn.Break;
          }
          return IntActionReturn.Normal;
        });
        if (noBuild) break;
      }
    }
  }

  public Vector3Int GetTargetEndPt()
  {
    var dirVector = gridBox.forward.RoundToInt();
    // given our current dir vector
    // we need to get a list of lines that are always following our vector
    int sgn = Mathf.RoundToInt(Mathf.Sign(dirVector.ToVector3().Sum()));
    var newEnd = endPoint.ApplyFunc(Mathf.RoundToInt);
    // CopyTo writes the box position over the rounded end point, so the off-axis components come
    // from the box.
    gridBox.position.CopyTo(out newEnd);
    // Keeps the end at least one cell ahead along the facing axis: facing +Z with start z 4 and
    // end z 2 gives max(-2,1)=1, so z=5; facing -X with start x 4 and end x 1 gives 3·-1+4 = 1.
    return dirVector.x == 0 ? new Vector3Int(newEnd.x, newEnd.y, Mathf.Max(Mathf.RoundToInt(endPoint.z - _initialPos.z) * sgn, 1) * sgn + _initialPos.z) :
                              new Vector3Int(Mathf.Max(Mathf.RoundToInt(endPoint.x - _initialPos.x) * sgn, 1) * sgn + _initialPos.x, newEnd.y, newEnd.z);
  }


  public bool CheckCanBuildConveyor(GridInfo gridInfo, GridManager gm)
  {
    // dont worry for removal, cause that should be stacked floors
    // for overlapping (think a platform built above an elevator)
    var curBounds = gridInfo.unityMachineAABB;
    var start = curBounds.min.RoundToInt();
    var end = curBounds.max.RoundToInt();

    // Re-sorts the corners so start ≤ end on each axis before the overlap tests.
    Vector3Int.Min(start, end).CopyTo(out start);
    Vector3Int.Max(start, end).CopyTo(out end);
    // Turns the placement's up vector into a per-axis sign that each machine uses to decide
    // whether its bounds take part in the check.
    var mul = gridInfo.curGridPlacement.up.ApplyFunc(x => Mathf.RoundToInt(Mathf.Sign(x))).RoundToInt();

    // this function tests if any of our bounds lies INSIDE of the area we currently intersect
    return gm.TestPointIntersection(r => gm.TestBoundsOverlap(ref r, start, end),
      new Vector3Int(start.x, gridInfo.hit.point.y.RoundToInt(), start.z),
      new Vector3Int(end.x, gridInfo.hit.point.y.RoundToInt(), end.z), m => m.ShouldCheckBoundIntersect(mul)
    );
  }

  public bool CheckForIntersect(Vector3Int pos)
  {
    // line for now
    float lineWidth = 1;
    // Non-short-circuit & runs both ray tests; the result is true only when neither the placeable
    // nor the already-placed mask reports a hit.
    return !BuildingManager.instance.gm.TestRayIntersect(BuildingState.CanPlaceMask, BuildingManager.instance.gm.ValidateState(new Ray(pos, pos + (gridBox.forward)), BuildingState.CanPlaceMask), lineWidth * 2) &
           !BuildingManager.instance.gm.TestRayIntersect(BuildingState.AlreadyPlacedMask, BuildingManager.instance.gm.ValidateState(new Ray(pos, pos + (gridBox.forward)), BuildingState.AlreadyPlacedMask), lineWidth * 2);
  }

  public int GetDirectionFromFacing(Vector3Int fwd)
  {
    if (fwd == Vector3Int.right)
    {
      return 0b100;
    }
    if (fwd == Vector3Int.left)
    {
      return 0b110;
    }
    if (fwd == Vector3Int.forward)
    {
      return 0b000;
    }
    // Any vector other than right, left and forward, back included, maps to 0b010.
    return 0b010;
  }

  public void UpdateEndPoint(Vector3Int point)
  {
    endPoint = point;
    // The line start keeps the box's current height while its end sits at the new point.
    lineAxis.SetPosition(0, new Vector3(endPoint.x, gridBox.position.y, endPoint.z));
    gridBox.position = endPoint;
    gridBox.localEulerAngles = new Vector3(0, curYawRotation, 0);
    lineAxis.SetPosition(1, endPoint);
  }

  public override void SetGridDimensions(Transform dimensionsBox)
  {
    // only snap to edge when we need to, on a newly made gridbox
    bool applyOffset = gridBox == null;
    v3 = dimensionsBox.localScale.MulDiv(placementOffsetScale);
    v3.y = 1;
    v3.x = curAxisIsX ? 0.1f : v3.x;
    // Makes the box thin (0.1) across the belt's axis and keeps its full length along it.
    v3.z = curAxisIsX ? v3.z : 0.1f;
    if (beltBuildInfo.isBuilding)
    {
      // always snap forward so that the reverse mode position is correct, otherwise theres an off by one error
      applyOffset = true;
    }
    float val = v3.sqrMagnitude;
    //adjust our var to account for the increase in range from the "add" function
    v3 = (Quaternion.Euler(0, curYawRotation, 0) * new Vector3(v3.x, v3.y, v3.z * (1 + (0.1f * curBeltCount))));

    // v3.y is 1, so val is at least 1 and the first test always passes; the branch rests on
    // applyOffset or snapToGridVisual.
    if (val - 0.1f > 0 && (applyOffset || beltBuildInfo.snapToGridVisual))
    {
      Vector3.Min(refPoint, dimensionsBox.position).CopyTo(out realPosition);
      Vector3.Max(refPoint, dimensionsBox.position).CopyTo(out var nextPosition);
      realPosition += ((-nextPosition + realPosition) * 0.5f).MulDiv(gridBoxVector);
    }
    else
    {
      // set our initial position for snapping for our inputs
      realPosition = dimensionsBox.position.MulDiv(gridBoxVector);

      // Records the reference point at placement height for later snapping, then places the box
      // halfway between refPoint and the adjusted position.
      refPoint.Set(realPosition.x, placementHeight, realPosition.z);
      finalPosition.Set(realPosition.x, placementHeight, realPosition.z);
      respectX.Set(true, !dimensionsBox.rotation.RotAxisIsX());
      finalPosition.Scale(respectX);
      realPosition.Scale((Vector3.one - respectX.ToV3()));
      finalPosition += realPosition;
      finalPosition -= (placementHeight - dimensionsBox.position.y) * Vector3.up;
      finalPosition.MulDiv(gridBoxVector, dimensionsBox.position).CopyTo(out v3b);
      Vector3.Min(refPoint, finalPosition).CopyTo(out realPosition);
      Vector3.Max(refPoint, finalPosition).CopyTo(out var nextPosition);
      realPosition = realPosition + (nextPosition - realPosition) * 0.5f;

    }

    // Only when snapping does the computed position, scale and yaw get written back to the box.
    if (beltBuildInfo.snapToGridVisual)
    {
      v3b.Add(realPosition);
      v3b.y = dimensionsBox.position.y;
      dimensionsBox.position = v3b;
      dimensionsBox.localScale = v3;
      dimensionsBox.localEulerAngles = new Vector3(0, curYawRotation, 0);
    }

    // When a separate dimensions box was passed, the offset marker is placed from the placement
    // heights, scaled to (0.5,0.5,1) and given the grid box yaw.
    if (dimensionsBox != gridBox)
    {
      v3b.Set(0, 0, placementHeight + basePlacementHeight);
      realPosition.Set(gridOffset.position.x, gridOffset.position.y, 0);
      realPosition.MulDiv(respectX, Vector3.up);
      realPosition.Add(v3b);
      realPosition.Sub(gridOffset.position);
      gridOffset.position = realPosition;

      gridOffset.localEulerAngles = gridBox.localEulerAngles;
      gridOffset.localScale = new Vector3(0.5f, 0.5f, 1);
    }
  }

  public void UpdateStartPoint(Vector3 placementPosition)
  {
    var checkPos = (placementPosition + gridBox.forward * 0.5f - gridBox.right * 0.5f).RoundToInt();
    if (isReversed)
    {
      checkPos.AddTo(gridBox.right);
    }
    var distToMove = Vector3Int.RoundToInt((_initialPos - (checkPos)).RoundToInt());
    // Mirrors the checked cell about the start cell: start (5,0,5) and check (6,0,5) put the box
    // at (4,0,5), then one unit up.
    gridBox.position = _initialPos - (checkPos - _initialPos);
    gridBox.position += Vector3.up * 1;
    lineAxis.SetPosition(0, gridBox.position);
    gridBox.localEulerAngles = new Vector3(0, curYawRotation, 0);
    // Shifts the end point back by the same move, scaled by the box width, so the belt path does
    // not drift.
    endPoint = endPoint.RoundToInt() - Mathf.RoundToInt(gridBox.localScale.x) * distToMove; // undo the belt path changing!
  }

  public override bool CheckBuildIsValid(ref GridInfo gridInfo)
  {
    if (beltBuildInfo.isBuilding)
    {
      // this code also needs to change when we enable reverse-building...
      return (isReversed || beltBuildInfo.curCount + curBeltCount < beltBuildInfo.quantity) && CheckCanBuildConveyor(gridInfo, BuildingManager.instance.gm);
    }
    else
    {
      return CheckCanBuildMachine(ref gridInfo) && CheckCanBuildConveyor(gridInfo, BuildingManager.instance.gm);
    }
  }

  public override BuildMachineAction GenerateNetworkData()
  {
    // Outside building mode an empty action is returned and no state changes.
    if (!beltBuildInfo.isBuilding)
      return new ConveyorBuildAction();
    // The clone must come before the local chain list is cleared below; its quantity becomes the
    // number of previewed belts.
    var info = (ConveyorBuildInfo)beltBuildInfo.Clone();
    info.machineId = ((IMachineDefinition)curBuilderInfo).MACHINE_ID;
    info.quantity = curBeltCount;
    beltBuildInfo.isBuilding = false;
    beltBuildInfo.chainData.Clear();
    beltBuildInfo.snapToGridVisual = true;
    EmptyTempbeltData();
    return new ConveyorBuildAction { info = info };
  }

  public override bool BuildFromNetworkData(NetworkBuildInfo buildInfo, bool forceBuild)
  {
    var info = (ConveyorBuildInfo)buildInfo;
    var machineDef = (ConveyorDefinition)MachineManager.instance.machineDefinitionRefLookup[info.machineId];
    // All cells are gathered first, so the occupancy check covers the whole placement before any
    // belt is built.
    var points = new List<(Vector3Int pt, int rotation)>();
    foreach (var c in info.chainData)
    {
      ConveyorInstance.EnumerateChainPoints(c.start, c.shape, c.rotation, c.start, c.count, info.direction, (pt) =>
      {
        points.Add((pt, c.rotation));
        return IntActionReturn.Normal;
      });
    }
    // Without forceBuild a single occupied cell rejects the whole placement.
    if (!forceBuild && points.Exists(p => WorldGrid.inst.occupiedCells.ContainsKey(p.pt)))
      return false;
    foreach (var (pt, rotation) in points)
      machineDef.BuildGenericHelper(Mathf.RoundToInt(rotation / 90f) & 3, pt, info.machineId, forceBuild);
    // An empty chain list reports failure.
    return points.Count > 0;
  }

  public ConveyorBuilder()
  {
    FULL_REFRESH_INTERVAL = 0.05f;
    CHAIN_REFRESH_INTERVAL = 3;
    networkVisuals = new Dictionary<string, BeltPreviewCollection>();
  }

  public class BeltPreviewCollection
  {
    /// <summary>
    /// Number of preview types; perTypeList and perTypeCount are meant to be indexed by type.
    /// </summary>
    public const int NUM_TYPES = 6;
    public List<BeltPreview>[] perTypeList;
    public int[] perTypeCount;
    public string netId;
    public bool isValidBuild;
    public bool hasInventory;
    public bool haveReceivedState;
  }

  public class BeltPreview
  {
    public ConveyorDefinition myDefType;
    [NonSerialized]
    public ConveyorHologramData myInst;
    public Vector3Int loc;
    public int rotation;
    public StreamedHologramData.MaterialType mode;
  }

  [Serializable]
  public struct TempBeltData
  {
    public Vector3Int pos;
    public int rot;
    public ConveyorInstance.BeltShape shape;
    public BuildCost cost;
  }

  public void PreBuild()
  {
    refPoint = gridBox.position;
  }

  public void PostBuild()
  {
    SetGridDimensions(gridBox);
  }

  /// <summary>
  /// Records where in beltDatas the new chain begins.
  /// </summary>
  public void StartNewChain()
  {
    chainIndices ??= new List<int>();
    chainIndices.Add(curBeltCount);
  }

  public void UpdateChainData()
  {
    // Rebuilds the previews from scratch each call, enumerating every chain from its own start.
    tempGrid.Clear();
    curBeltCount = 0;
    foreach (var c in beltBuildInfo.chainData)
    {
      ConveyorInstance.EnumerateChainPoints(c.start, c.shape, c.rotation, c.start, c.count, beltBuildInfo.direction, (pt) =>
      {
        // Past array capacity the remaining cells are silently left out of the preview.
        if (curBeltCount >= beltDatas.Length)
          return IntActionReturn.Break;
        beltDatas[curBeltCount++] = new TempBeltData() { pos = pt, rot = c.rotation, shape = c.shape };
        tempGrid.Add(pt);
        return IntActionReturn.Normal;
      });
    }
  }

  public void ClearTempBelts(string ownerID)
  {
    // A null owner, an unknown owner or missing counts make this a no-op.
    if (ownerID != null && networkVisuals.TryGetValue(ownerID, out var previews) && previews.perTypeCount != null)
      Array.Clear(previews.perTypeCount, 0, previews.perTypeCount.Length);
  }

  public void SendTempBeltData()
  {
    curBeltPreviews.netId = beltBuildInfo.ownerID;
    if (beltBuildInfo.ownerID != null)
      networkVisuals[beltBuildInfo.ownerID] = curBeltPreviews;
  }

  public void EmptyTempbeltData()
  {
    Array.Clear(beltDatas, 0, beltDatas.Length);
    curBeltCount = 0;
    tempGrid.Clear();
  }

  public bool CheckCanBuildMachine(ref GridInfo gridInfo)
  {
    return WorldGrid.inst.CheckCanBuild(ref gridInfo, true);
  }

  public RequiredResource GetRequiredResourcesForMachine(ref GridInfo gridInfo)
  {
    // Max keeps the divisor at least 1 when no belts are previewed.
    return gridInfo.requiredResource / Mathf.Max(1, curBeltCount);
  }

  public void BuildHelperForSingleBelt(Vector3Int pt, ConveyorBuildInfo buildInfo, int totalCount, ConveyorDefinition machineDef, ref int curCount, ref int numBuilt, bool hasMachineIds, in ConveyorBuildInfo.ChainData chain, bool fromBackwards)
  {
    // Appends one preview belt and bumps both counters, stopping at totalCount or at array
    // capacity.
    if (curCount >= totalCount || curBeltCount >= beltDatas.Length)
      return;
    beltDatas[curBeltCount++] = new TempBeltData() { pos = pt, rot = chain.rotation, shape = chain.shape };
    tempGrid.Add(pt);
    curCount++;
    numBuilt++;
  }
}
