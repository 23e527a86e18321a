/*
 * Draws the connector from a required node to a target node out of copies of a line-segment image
 * under lineParent, plus arrow images. InitDependencyLine stores both nodes and builds the
 * segments once, with positions in multiples of lineWidth. Equal y coordinates give horizontal
 * steps only, with an extra long segment when the row is not 0. Different y coordinates add
 * horizontal steps, two vertical pieces, diagonal pieces and an up or down arrow.
 * ShowHighlightState later sets the alpha of every segment and arrow together.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TechTreeDependencyLine : MonoBehaviour
{
    public CanvasGroup myCanvas;

    [Space(10)]
    public UnityEngine.UI.Image lineSegmentPrefab;
    public RectTransform lineParent;

    [Space(10)]
    
    [SerializeField] public CanvasGroup leftArrowCG;
    [SerializeField] public UnityEngine.UI.Image leftArrowImg;
    [SerializeField] public CanvasGroup rightArrowCG;
    [SerializeField] public UnityEngine.UI.Image rightArrowImg;
    
    [SerializeField] public CanvasGroup upArrowCG;
    [SerializeField] public UnityEngine.UI.Image upArrowImg;
    [SerializeField] public CanvasGroup downArrowCG;
    [SerializeField] public UnityEngine.UI.Image downArrowImg;
    
    [Space(10)]
    [SerializeField] public float lineWidth;
    
    [SerializeField] public float bottomRise;

    /// <summary>
    /// The node that has the dependency; TechTreeCategoryContainer passes the node first and its
    /// prerequisite second.
    /// </summary>
    public TechTreeNode _targetTech;
    public TechTreeNode _requiredTech;

    /// <summary>
    /// Holds every instantiated segment for ShowHighlightState, which reads a CanvasGroup from
    /// each, so the prefab needs one.
    /// </summary>
    public List<UnityEngine.UI.Image> _lineSegments;
    /// <summary>
    /// When true, every segment and arrow is fully visible whatever ShowHighlightState is passed.
    /// </summary>
    public bool _isFaded;
    
    public void InitDependencyLine( TechTreeNode targetTech, TechTreeNode requiredTech )
    {
        _targetTech = targetTech;
        _requiredTech = requiredTech;
        
        InitLineSegments();
    }
    
    public void InitLineSegments()
    {
        // isAbove is true when the target's x is below the required node's x. dir is +1 when the
        // target's y is higher and -1 otherwise; for equal y it is -1 if isAbove, else +1. Target
        // (0,2) with required (1,0) gives isAbove true and dir +1.
        bool isAbove = _targetTech.gridCoordinate.x < _requiredTech.gridCoordinate.x;
        int dir = _targetTech.gridCoordinate.y - _requiredTech.gridCoordinate.y;
        dir = dir > 0 ? 1 : -1;
        
        if ( _targetTech.gridCoordinate.y == _requiredTech.gridCoordinate.y )
        {
            dir = isAbove ? -1 : 1;
        }

        // Running shift shared by all InitHorzStep calls, applied as all*0.25 lineWidth. The
        // first-step left-buddy branch lowers it and each later non-buddy step raises it.
        float all = 0f;
        const float leftBuddyOffset = 0.25f;
        const float leftBuddyFinalJump = 1.5f;
        
        void InitHorzStep( int i )
        {
            float flip = dir > 0 ? 1 : -1;
            int offset = dir > 0 ? -1 : 0;

            var left = Instantiate(lineSegmentPrefab, lineParent);
            // Added to the prefab's own local position, so step i sits at (i+0.5)*lineWidth,
            // mirrored by flip.
            left.transform.localPosition += new Vector3(flip * (i+0.5f) * lineWidth, 0, 0);
            _lineSegments.Add(left);

            // This reduces to i for dir +1 and i-1 for dir -1. So dir +1 makes even steps left
            // buddies, and dir -1 makes odd steps left buddies; at i 0, -1 % 2 is -1 in C#, giving
            // false.
            bool leftBuddy = (i + (offset+dir)) % 2 == 0;
            
            if ( leftBuddy == false )
            {
                var leftUp = Instantiate(lineSegmentPrefab, lineParent);
                leftUp.transform.localPosition += new Vector3(flip * (i+0.5f) * lineWidth, lineWidth, 0);
                _lineSegments.Add(leftUp);
            }

            // Uses the target's y when it is higher, otherwise the required node's, then drops
            // half a row: y values 2 and 0 give 1.5.
            float yPos = (_targetTech.gridCoordinate.y - _requiredTech.gridCoordinate.y) > 0 ? (float)_targetTech.gridCoordinate.y : (float)_requiredTech.gridCoordinate.y;
            yPos -= 0.5f;
            const float xOff = 2.5f;
            
            if ( i == 0 && leftBuddy == false )
            {
                var enterLine = Instantiate(lineSegmentPrefab, lineParent);
                // With dir +1 and flip 1, the enter, missing, mid and long pieces sit at x 0.5, 0,
                // -1.5 and -1.0, and the long piece is scaled 2 wide. With dir -1 they sit at
                // -3.0, -2.5, -1.5 and -2.0, scale 1.
                enterLine.transform.localPosition = new Vector3(flip * ( xOff*(1-dir) / 2 + 0.5f) * lineWidth, yPos * lineWidth, 0);
                _lineSegments.Add(enterLine);

                var missingLine = Instantiate(lineSegmentPrefab, lineParent);
                missingLine.transform.localPosition = new Vector3(flip * ( xOff*(1-dir) / 2 ) * lineWidth, (yPos-1) * lineWidth, 0);
                _lineSegments.Add(missingLine);

                var midLine = Instantiate(lineSegmentPrefab, lineParent);
                midLine.transform.localPosition = new Vector3(flip * ( dir + xOff*(1-(dir+1)) ) * lineWidth, yPos * lineWidth, 0);
                _lineSegments.Add(midLine);
               
                var longLine = Instantiate(lineSegmentPrefab, lineParent);
                longLine.transform.localPosition = new Vector3(flip * ( dir + xOff*(1-(dir+1)) + 0.5f ) * lineWidth, (yPos - 1) * lineWidth, 0);
                RectTransform longLineTransform = longLine.GetComponent<RectTransform>();
                longLineTransform.localScale = new Vector3( 1 + ( 0.5f * (dir + 1) ), 1, 1);
                _lineSegments.Add(longLine);
            }
            else if ( i == 0 && leftBuddy )
            {
                var enterLine = Instantiate(lineSegmentPrefab, lineParent);
                // Same four pieces as the branch above, shifted by all*0.25 lineWidth, after which
                // all drops by one.
                enterLine.transform.localPosition = new Vector3(flip * ( all*leftBuddyOffset+xOff*(1-dir) / 2 + 0.5f) * lineWidth, yPos * lineWidth, 0);
                _lineSegments.Add(enterLine);

                var missingLine = Instantiate(lineSegmentPrefab, lineParent);
                missingLine.transform.localPosition = new Vector3(flip * ( all*leftBuddyOffset+xOff*(1-dir) / 2 ) * lineWidth, (yPos-1) * lineWidth, 0);
                _lineSegments.Add(missingLine);

                var midLine = Instantiate(lineSegmentPrefab, lineParent);
                midLine.transform.localPosition = new Vector3(flip * ( all*leftBuddyOffset+dir + xOff*(1-(dir+1)) ) * lineWidth, yPos * lineWidth, 0);
                _lineSegments.Add(midLine);
               
                var longLine = Instantiate(lineSegmentPrefab, lineParent);
                longLine.transform.localPosition = new Vector3(flip * ( all*leftBuddyOffset+dir + xOff*(1-(dir+1)) + 0.5f ) * lineWidth, (yPos - 1) * lineWidth, 0);
                RectTransform longLineTransform = longLine.GetComponent<RectTransform>();
                longLineTransform.localScale = new Vector3( 1 + ( 0.5f * (dir + 1) ), 1, 1);
                _lineSegments.Add(longLine);

                all--;
            }

            if ( leftBuddy == false && i != 0 )
            {
                // startY is 0.5 when the required node has the higher y, otherwise 1.5. endY is
                // (2*target.x - 2), negated in the first case, plus 0.5. The piece sits at their
                // midpoint: target x 3 going up gives endY -3.5 and middle -1.5.
                bool leftBuddyGoesUp = (_requiredTech.gridCoordinate.y - _targetTech.gridCoordinate.y) > 0;
                float startY = leftBuddyGoesUp ? 0.5f : 1.5f;
                float endY = (_targetTech.gridCoordinate.x*2 - 2) * (leftBuddyGoesUp ? -1f : 1f) + 0.5f;
                float middleYPos = (startY + endY) / 2;

                // Equals 1 plus the x gap, so target x 3 with required x 1 gives a 3-wide piece.
                float th = 1.5f - 0.5f + (_targetTech.gridCoordinate.x-_requiredTech.gridCoordinate.x);
                
                var newLine = Instantiate(lineSegmentPrefab, lineParent);
                newLine.transform.localPosition = new Vector3(flip * ((i-0.5f) + all*leftBuddyOffset) * lineWidth, middleYPos * lineWidth, 0);
                RectTransform newLineTransform = newLine.GetComponent<RectTransform>();
                newLineTransform.localScale = new Vector3( th, 1, 1);
                _lineSegments.Add(newLine);

                all++;
            }
        }

        void InitVertStep( int i )
        {
            int flip = isAbove ? 1 : -1;
            
            var newSegment = Instantiate(lineSegmentPrefab, lineParent);
            RectTransform newSegmentTransform = newSegment.GetComponent<RectTransform>();
            newSegmentTransform.localScale = new Vector3( 0.5f, 1, 1);
            // Called with i 0 and 1, giving offsets of -0.125 and +0.125 lineWidth (times flip),
            // so the two half-length pieces meet at the origin.
            newSegment.transform.localPosition += new Vector3(0, flip * 0.25f * (i - 0.5f) * lineWidth, 0);
            newSegmentTransform.localRotation = Quaternion.Euler(0,0,90);
            _lineSegments.Add(newSegment);
        }

        void InitVertFinalStep( int i )
        {
            if ( isAbove )
            {
                var newSegment = Instantiate(lineSegmentPrefab, lineParent);
                RectTransform newSegmentTransform = newSegment.GetComponent<RectTransform>();
                newSegmentTransform.localScale = new Vector3( 0.25f, 1, 1);
                // Quarter-length pieces at 45 degrees placed at 1 + (i-1)*0.25 lineWidth: i 0, 1,
                // 2 give 0.75, 1.0, 1.25. When not isAbove, the y offset and the angle are
                // mirrored.
                newSegment.transform.localPosition += new Vector3(0, (1f + (i - 1f) * 0.25f) * lineWidth, 0);
                newSegmentTransform.localRotation = Quaternion.Euler(0,0,45);
                _lineSegments.Add(newSegment);
            }
            else
            {
                var newSegment = Instantiate(lineSegmentPrefab, lineParent);
                RectTransform newSegmentTransform = newSegment.GetComponent<RectTransform>();
                newSegmentTransform.localScale = new Vector3( 0.25f, 1, 1);
                newSegment.transform.localPosition += new Vector3(0, -(1f + (i - 1f) * 0.25f) * lineWidth, 0);
                newSegmentTransform.localRotation = Quaternion.Euler(0,0,-45);
                _lineSegments.Add(newSegment);
            }
        }

        void SetUpArrow()
        {
            // Activates only one arrow; the other is left as the prefab has it.
            if ( isAbove )
            {
                upArrowCG.gameObject.SetActive(true);
            }
            else
            {
                downArrowCG.gameObject.SetActive(true);
            }
        }
        
        void SetSideArrow()
        {
            // Equal y hides both side arrows; otherwise dir +1 shows the right arrow and dir -1
            // the left.
            if ( _targetTech.gridCoordinate.y == _requiredTech.gridCoordinate.y )
            {
                leftArrowCG.gameObject.SetActive(false);
                rightArrowCG.gameObject.SetActive(false);
                
                return;
            }
            
            if ( dir > 0 )
            {
                leftArrowCG.gameObject.SetActive(false);
                rightArrowCG.gameObject.SetActive(true);
            }
            else
            {
                leftArrowCG.gameObject.SetActive(true);
                rightArrowCG.gameObject.SetActive(false);
            }
        }
        
        SetSideArrow();
        
        if ( _targetTech.gridCoordinate.y == _requiredTech.gridCoordinate.y )
        {
            if ( _requiredTech.gridCoordinate.y == 0 )
            {
                // i steps by 0.5 and Mathf.RoundToInt rounds halves to even. An x gap of 1 runs i
                // to 2.5, giving steps 0, 0, 1, 2, 2, 2, so step 0's entry pieces are built twice.
                for (float i = 0; i <= _targetTech.gridCoordinate.x - _requiredTech.gridCoordinate.x + leftBuddyFinalJump; i += 0.5f)
                {
                    InitHorzStep(Mathf.RoundToInt(i));
                }
            }
            else
            {
                for (float i = 0; i <= _targetTech.gridCoordinate.x - _requiredTech.gridCoordinate.x + 1f; i += 0.5f)
                {
                    InitHorzStep(Mathf.RoundToInt(i));
                }

                const float jumpAmount = 2;
                var newSegment = Instantiate(lineSegmentPrefab, lineParent);
                RectTransform newSegmentTransform = newSegment.GetComponent<RectTransform>();
                newSegmentTransform.localScale = new Vector3( jumpAmount, 1, 1);
                // Position is assigned rather than added, so unlike the steps it does not build on
                // the prefab's local position. The piece is 2 wide at (0.25, -1) lineWidth.
                newSegment.transform.localPosition = new Vector3(leftBuddyOffset * lineWidth, (-jumpAmount / 2) * lineWidth, 0);
                _lineSegments.Add(newSegment);
            }
        }
        else
        {
            for ( float i = 0; i <= _targetTech.gridCoordinate.x - _requiredTech.gridCoordinate.x; i+=0.5f )
            {
                InitHorzStep( Mathf.RoundToInt( i ) );
            }

            for ( int i = 0; i < 2; i++ )
            {
                InitVertStep( i );
            }
            
            // The diagonal run covers the x gap plus the absolute y gap in quarter steps. A gap of
            // (0,1) gives i 0, 0.25, 0.5, 0.75, 1, which round to steps 0, 0, 0, 1, 1.
            for ( float i = 0; i <= _targetTech.gridCoordinate.x - _requiredTech.gridCoordinate.x + Mathf.Abs((_targetTech.gridCoordinate.y-_requiredTech.gridCoordinate.y)); i+=0.25f )
            {
                InitVertFinalStep( Mathf.RoundToInt( i ) );
            }

            SetUpArrow();
        }
    }

    public void ShowHighlightState( bool isHighlighted )
    {
        foreach ( var line in _lineSegments )
        {
            // Each piece is visible when faded or highlighted. GetComponent runs for every segment
            // on every call.
            line.GetComponent<CanvasGroup>().alpha = _isFaded || isHighlighted ? 1 : 0;
        }
        
        leftArrowCG.alpha = _isFaded || isHighlighted ? 1 : 0;
        rightArrowCG.alpha = _isFaded || isHighlighted ? 1 : 0;
        upArrowCG.alpha = _isFaded || isHighlighted ? 1 : 0;
        downArrowCG.alpha = _isFaded || isHighlighted ? 1 : 0;
    }

    /// <summary>
    /// Empty body, so the container's refresh calls leave lines unchanged.
    /// </summary>
    public void RefreshState( Unlock selectedUnlock )
    {
    }
}
