/*
 * Holds one category's tech-tree page. Init walks each tier of the category, registers every node
 * with the grid and places it in a two-column layout. InitDependencyLines spawns one line per
 * prerequisite of each node. SetActive, Hide and SetFocused set alpha and raycast blocking
 * together, and focusing also refreshes every line against the sidebar's current unlock.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TechTreeCategoryContainer : MonoBehaviour
{
    public CanvasGroup myCanvas;
    public RectTransform myXfm;
    public RectTransform nodesXfm;
    public RectTransform linesXfm;
    
    public int _index;

    public TechTreeGrid _myGrid;
    
    public List<int> categoryMapping => _myGrid._categoryMapping;

    public Unlock.TechCategory myCategory;

    public TechTreeDependencyLine dependencyLinePrefab;
    public List<TechTreeDependencyLine> allDepLines;

    public void Init(Unlock.TechCategory category, TechTreeGrid grid)
    {
        myCategory = category;
        for (int i = 0; i < Unlock.GetCatTierCount(category); i++)
        {
            var techTier = Unlock.GetCategoryTechTree( category )[ i ];

            // Both fields are rewritten on every tier, so after Init _index holds the last tier's
            // index.
            _index = i;
            _myGrid = grid;
            
            int x = 0;
            int y = 0;

            // y restarts at 0 per tier and drops before each odd entry. Entries 0, 1, 2, 3 get
            // (0,0), (1,-1), (0,-1), (1,-2).
            for ( int j = 0; j < techTier.Count; j++ )
            {
                var node = techTier[j];

                if ( j % 2 > 0 )
                    y--;
                
                // Nodes are added in tier order, then position within the tier.
                grid._techUnlocks.Add(node);
                
                x = j % 2 == 0 ? 0 : 1;

                Vector2Int treeCoord = new Vector2Int(x, y);
                    
                grid.SetEntry( node, i, treeCoord );
            }
        }
    }

    public void SetActive()
    {
        myCanvas.alpha = 1;
        myCanvas.blocksRaycasts = true;
    }

    public void Hide()
    {
        myCanvas.alpha = 0;
        myCanvas.blocksRaycasts = false;
    }
    
    
    public void InitDependencyLines( in TechTreeNode[] allNodes, in List<int> categoryMapping )
    {
        for (int node_index = 0; node_index < allNodes.Length; node_index++)
        {
            TechTreeNode node = allNodes[node_index];

            foreach ( var prereqID in node.myUnlock.GetUnlockState().dependencies )
            {
                // categoryMapping turns a prerequisite ID into an index in allNodes, so every
                // dependency ID needs an entry within range. A node with three prerequisites gets
                // three lines.
                TechTreeNode prereqNode = allNodes[	categoryMapping[prereqID] ];

                TechTreeDependencyLine newDependencyLine = Instantiate(dependencyLinePrefab, linesXfm);
            
                newDependencyLine.InitDependencyLine( node, prereqNode );
            
                allDepLines.Add( newDependencyLine );
            }
        }
    }

    public void SetFocused(bool shouldBeFocused )
    {
        myCanvas.alpha = shouldBeFocused ? 1 : 0;
        myCanvas.blocksRaycasts = shouldBeFocused;

        // Only focusing refreshes the lines; unfocusing just hides and stops raycasts.
        if ( !shouldBeFocused )
            return;
        
        RefreshState( _myGrid._parentUi.sidebarUI.CurrentUnlock );
    }

    public void RefreshState( Unlock selectedUnlock )
    {
        foreach (var line in allDepLines)
        {
            line.RefreshState( selectedUnlock );
        }
    }
}
