/*
 * Fills an entry's detail panel from KnowledgePanelEntryData. Set resets the running state, then
 * fills the quote, the long description, six text fields and up to four statistics in a fixed
 * order. Each section is shown or hidden only through its canvas group alpha and is hidden when
 * its text is blank. Each shown section that calls SetAlternatingBgColor flips the shared darkBg
 * flag, so backgrounds alternate light and dark down the visible sections, starting light.
 * Statistic sections grow taller with the length of their value, scaled from a base height stored
 * per section the first time it is seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class KnowledgePanelUI : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI knowledgePanelTitle;
    [SerializeField] Image           knowledgePanelImage;

    [SerializeField] RectTransform containerXfm;
    
    [Space(10f)]
    [SerializeField] RectTransform longDescriptionXfm;
    [SerializeField] TextMeshProUGUI longDescription;
    [SerializeField] RectTransform longDescriptionTextXfm;
    [SerializeField] Image           longDescriptionImage;
    [SerializeField] CanvasGroup     longDescriptionSection;
    
    [Space(10f)]
    [SerializeField] RectTransform quoteXfm;
    [SerializeField] TextMeshProUGUI quoteText;
    [SerializeField] Image           quoteImage;
    [SerializeField] CanvasGroup     quoteSection;

    [Header("Fields")]
    [SerializeField] RectTransform categoryXfm;
    [SerializeField] CanvasGroup     categorySection;
    [SerializeField] TextMeshProUGUI categoryField;
    [SerializeField] Image           categoryImage;
    
    [Space(10f)]
    [SerializeField] RectTransform techTreeXfm;
    [SerializeField] CanvasGroup     techTreeSection;
    [SerializeField] TextMeshProUGUI techTreeField;
    [SerializeField] Image           techTreeImage;

    [Space(10f)]
    [SerializeField] RectTransform  fuelXfm;
    [SerializeField] CanvasGroup    fuelSection;
    [SerializeField] TextMeshProUGUI fuelField;
    [SerializeField] Image           fuelImage;

    [Space(10f)]
    [SerializeField] RectTransform  biomeXfm;
    [SerializeField] CanvasGroup    biomeSection;
    [SerializeField] TextMeshProUGUI biomeField;
    [SerializeField] Image           biomeImage;

    [Space(10f)]
    [SerializeField] RectTransform  harvestableXfm;
    [SerializeField] CanvasGroup    harvestableSection;
    [SerializeField] TextMeshProUGUI harvestableField;
    [SerializeField] Image           harvestableImage;
    
    [Space(10f)]
    [SerializeField] RectTransform  yieldXfm;
    [SerializeField] CanvasGroup    yieldSection;
    [SerializeField] TextMeshProUGUI yieldField;
    [SerializeField] Image           yieldImage;

    [Header("Statistics")]
    [SerializeField] RectTransform  statisticLabelXfm;
    [SerializeField] RectTransform  statisticLabelSectionXfm;
    [SerializeField] CanvasGroup    statisticLabelSection;
    [SerializeField] Image          statisticSectionImage;
    
    [Space(10f)]
    [SerializeField] RectTransform statistic1Xfm;
    [SerializeField] CanvasGroup   statistic1Section;
    [SerializeField] TextMeshProUGUI statistic1Label;
    [SerializeField] TextMeshProUGUI statistic1Field;
    
    [Space(10f)]
    [SerializeField] RectTransform  statistic2Xfm;
    [SerializeField] CanvasGroup    statistic2Section;
    [SerializeField] TextMeshProUGUI statistic2Label;
    [SerializeField] TextMeshProUGUI statistic2Field;

    [Space(10f)]
    [SerializeField] RectTransform  statistic3Xfm;
    [SerializeField] CanvasGroup    statistic3Section;
    [SerializeField] TextMeshProUGUI statistic3Label;
    [SerializeField] TextMeshProUGUI statistic3Field;
        
    [Space(10f)]
    [SerializeField] RectTransform  statistic4Xfm;
    [SerializeField] CanvasGroup    statistic4Section;
    [SerializeField] TextMeshProUGUI statistic4Label;
    [SerializeField] TextMeshProUGUI statistic4Field;

    [Space(10f)]
    [Header("Section Heights")]
    [SerializeField] float imageHeight;
    /// <summary>
    /// Character count beyond which a statistic section grows taller; it also divides the value
    /// length to get the growth factor.
    /// </summary>
    [SerializeField] float statisticFieldHeightThreshold;

    /// <summary>
    /// Running y position used by the SetStatisticNSection methods; Set puts it back to 0.
    /// </summary>
    private float offsetY;
    /// <summary>
    /// Whether the next section to be shown gets the dark colour; Set resets it so the first
    /// visible section is light.
    /// </summary>
    private bool  darkBg;

    /// <summary>
    /// Height of each statistic section the first time it is seen, so repeated Set calls scale from
    /// that height rather than from one already enlarged.
    /// </summary>
    private readonly Dictionary<RectTransform, float> statisticBaseHeights = new Dictionary<RectTransform, float>();
    
    /// <summary>
    /// The order matters because each shown section flips darkBg. With a blank quote, the
    /// description comes out light, the category dark, a blank tech tree is skipped and the fuel
    /// section is light again.
    /// </summary>
    public void Set(KnowledgePanelEntryData data)
    {
        offsetY = 0f;
        darkBg = false;
        
        SetQuoteText(data);
        
        SetLongDescription(data);

        SetCategorySection(data);
        SetTechTreeSection(data);
        SetFuelSection(data);
        SetBiomeSection(data);
        SetHarvestableSection(data);
        SetYieldSection(data);

        SetStatistics(data);
    }

    /// <summary>
    /// Wraps the quote in curly quotation marks; null, empty or whitespace-only text hides the
    /// section and leaves the colour alternation unchanged.
    /// </summary>
    public void SetQuoteText(KnowledgePanelEntryData data)
    {
        if (string.IsNullOrWhiteSpace(data.quote))  // if display quote text is empty - hide the panel section
        {
            quoteSection.alpha = 0;
            return;
        }
        
        quoteSection.alpha = 1;
        
        quoteText.text = $"“{data.quote}”";
        
        SetAlternatingBgColor(quoteImage);
    }

    /// <summary>
    /// A hidden description takes no place in the light/dark alternation.
    /// </summary>
    public void SetLongDescription(KnowledgePanelEntryData data)
    {
        if (string.IsNullOrWhiteSpace(data.longDescription))    // if display description text is empty - hide the panel section
        {
            longDescriptionSection.alpha = 0;
            return;
        }

        longDescriptionSection.alpha = 1;
        
        longDescription.text = data.longDescription;
        
        SetAlternatingBgColor(longDescriptionImage);
    }

    /// <summary>
    /// A hidden category takes no place in the light/dark alternation.
    /// </summary>
    public void SetCategorySection(KnowledgePanelEntryData data)
    {
        if (data.category == null || string.IsNullOrWhiteSpace(data.category))     // if display section text is empty - hide the section
        {
            categorySection.alpha = 0;
            return;
        }

        categorySection.alpha = 1;
        
        categoryField.text = data.category;
        
        SetAlternatingBgColor(categoryImage);
    }
    
    public void SetTechTreeSection(KnowledgePanelEntryData data)
    {
        if (data.techTree == null || string.IsNullOrWhiteSpace(data.techTree))     // if display section text is empty - hide the section
        {
            techTreeSection.alpha = 0;
            return;
        }

        techTreeSection.alpha = 1;
        
        techTreeField.text = data.techTree;
        
        SetAlternatingBgColor(techTreeImage);
    }
    
    /// <summary>
    /// Builds the text from a one-item array holding data.fuel. The Contains check runs against
    /// text that was just cleared, so the value is appended with every space removed and a trailing
    /// newline: "Solid Fuel" becomes "SolidFuel\n".
    /// </summary>
    public void SetFuelSection(KnowledgePanelEntryData data)
    {
        if (string.IsNullOrWhiteSpace(data.fuel))     // if display section text is empty - hide the section
        {
            fuelSection.alpha = 0;
            return;
        }

        fuelSection.alpha = 1;

        fuelField.text = "";
        
        foreach (var fuel in new[] { data.fuel })
        {
            if (fuelField.text.Contains($"{fuel}")) continue;

            fuelField.text += $"{fuel}".Replace(" ", "");
            fuelField.text += "\n";
        }
        
        SetAlternatingBgColor(fuelImage);
    }
    
    public void SetBiomeSection(KnowledgePanelEntryData data)
    {
        if (data.biome == null || string.IsNullOrWhiteSpace(data.biome))     // if display section text is empty - hide the section
        {
            biomeSection.alpha = 0;
            return;
        }

        biomeSection.alpha = 1;
        
        biomeField.text = data.biome;
        
        SetAlternatingBgColor(biomeImage);
    }

    /// <summary>
    /// Takes the colour from the PanelBGUI component on the image's own object, dark or light
    /// according to darkBg, then flips darkBg for the next section. The image's current colour is
    /// read but always replaced.
    /// </summary>
    public void SetAlternatingBgColor(Image img)
    {
        var c = img.color;

        if (darkBg)
        {
            c = img.gameObject.GetComponent<PanelBGUI>().darkUIColor;
        }
        else
        {
            c = img.gameObject.GetComponent<PanelBGUI>().lightUIColor;
        }

        img.color = c;
        
        
        darkBg = !darkBg;
    }
    
    public void SetHarvestableSection(KnowledgePanelEntryData data)
    {
        if (data.harvestable == null || string.IsNullOrWhiteSpace(data.harvestable))     // if display section text is empty - hide the section
        {
            harvestableSection.alpha = 0;
            return;
        }

        harvestableSection.alpha = 1;
        
        harvestableField.text = data.harvestable;
        
        SetAlternatingBgColor(harvestableImage);
    }
    
    public void SetYieldSection(KnowledgePanelEntryData data)
    {
        if (data.yield == null || string.IsNullOrWhiteSpace(data.yield))     // if display section text is empty - hide the section
        {
            yieldSection.alpha = 0;
            return;
        }

        yieldSection.alpha = 1;
        
        yieldField.text = data.yield;
        
        SetAlternatingBgColor(yieldImage);
    }
    
    /// <summary>
    /// Counts only the non-blank labels, so the statistics title is shown, and takes a background
    /// slot, only when two or more are present. Labels "Mass", "", "Speed", "" count 2 and show it.
    /// The helper calls that follow do not take part in the light/dark alternation.
    /// </summary>
    public void SetStatistics(KnowledgePanelEntryData data)
    {
        // if there is only one statistic for a panel, don't show the statistics title

        var nStats = new[] { data.statistic1Label, data.statistic2Label, data.statistic3Label, data.statistic4Label }.Count(s => !string.IsNullOrWhiteSpace(s));

        if (nStats > 1)
        {
            statisticLabelSection.alpha = 1;
            
            SetAlternatingBgColor(statisticSectionImage);
        }
        else 
        {
            statisticLabelSection.alpha = 0;
        }
        
        SetStatisticSectionHelper(data.statistic1Field, 
            data.statistic1Label, 
            statistic1Section, 
            statistic1Field, 
            statistic1Label, 
            statistic1Xfm
        );
        
        SetStatisticSectionHelper(data.statistic2Field, 
            data.statistic2Label, 
            statistic2Section, 
            statistic2Field, 
            statistic2Label, 
            statistic2Xfm
        );
        
        SetStatisticSectionHelper(data.statistic3Field, 
            data.statistic3Label, 
            statistic3Section, 
            statistic3Field, 
            statistic3Label, 
            statistic3Xfm
        );
        
        SetStatisticSectionHelper(data.statistic4Field, 
            data.statistic4Label, 
            statistic4Section, 
            statistic4Field, 
            statistic4Label, 
            statistic4Xfm
        );
    }

    /// <summary>
    /// Hides the section when either its label or its value is blank; otherwise it sets both texts
    /// and resizes the section by the value's length. The in modifier only passes the strings as
    /// read-only references.
    /// </summary>
    public void SetStatisticSectionHelper(in string fieldHash, in string labelHash, CanvasGroup sectionCg, TextMeshProUGUI @field, TextMeshProUGUI label, RectTransform xfm)
    {
        if (string.IsNullOrWhiteSpace(fieldHash) || string.IsNullOrWhiteSpace(labelHash))
        {
            sectionCg.alpha = 0;
            return;
        }

        sectionCg.alpha = 1;
           
        label.text = labelHash;
        @field.text = fieldHash;

        // sets the height of the statistic section depending on the height of the value it contains - the value typically starts as one line of text and increases depending upon length of value
        float yVal;

        var sectionXfm = sectionCg.GetComponent<RectTransform>();
        // Keyed by the section's RectTransform, so each statistic section keeps its own base
        // height.
        if (!statisticBaseHeights.TryGetValue(sectionXfm, out var baseHeight))
        {
            baseHeight = sectionXfm.sizeDelta.y;
            statisticBaseHeights[sectionXfm] = baseHeight;
        }

        // With a threshold of 20 and a base of 30, a value of 50 characters gives 50 / 20 + 0.9 =
        // 3.4, and a height of 102. Exactly 20 characters keeps 30, while 21 characters already
        // jumps to 1.95 times the base.
        if (@field.text.Length > statisticFieldHeightThreshold)
        {
            var deltaHeight = @field.text.Length / statisticFieldHeightThreshold;
            yVal = baseHeight * (deltaHeight + 0.9f);
            sectionCg.GetComponent<RectTransform>().sizeDelta =
                new Vector2(sectionCg.GetComponent<RectTransform>().sizeDelta.x, yVal);
        }
        else
        {
            yVal = baseHeight * 1.0f;
            sectionCg.GetComponent<RectTransform>().sizeDelta =
                new Vector2(sectionCg.GetComponent<RectTransform>().sizeDelta.x, yVal);
        }
    }
    
    /// <summary>
    /// Fills statistic 1 and stacks it at the running offsetY, then raises offsetY by 95% of the
    /// section's height. Unlike SetStatisticSectionHelper, it scales from the section's current
    /// height, not a stored base, and it takes part in the light/dark alternation.
    /// </summary>
    public void SetStatistic1Section(KnowledgePanelEntryData data)
    {
        var stat = new KeyValuePair<string, object>(data.statistic1Label, data.statistic1Field);
        
        if (string.IsNullOrWhiteSpace($"{stat.Key}") || string.IsNullOrWhiteSpace(stat.Value.ToString()))    // if display statistic text is empty - hide the section
        {
            statistic1Section.alpha = 0;
            return;
        }

        statistic1Section.alpha = 1;
        
        statistic1Label.text = $"{stat.Key}";
        // A boxed float is formatted through interpolation; any other value uses its own ToString.
        statistic1Field.text = (stat.Value is float) ? $"{(float)stat.Value}" : stat.Value.ToString();

        // sets the height of the statistic section depending on the height of the value it contains - the value typically starts as one line of text and increases depending upon length of value
        float yVal;
        if (statistic1Field.text.Length > statisticFieldHeightThreshold)
        {
            var deltaHeight = statistic1Field.text.Length/statisticFieldHeightThreshold;
            yVal = statistic1Section.GetComponent<RectTransform>().sizeDelta.y * (deltaHeight + 0.9f );
            statistic1Section.GetComponent<RectTransform>().sizeDelta = new Vector2(statistic1Section.GetComponent<RectTransform>().sizeDelta.x, yVal);
        }
        else
        {
            yVal = statistic1Section.GetComponent<RectTransform>().sizeDelta.y * 1.0f;
            statistic1Section.GetComponent<RectTransform>().sizeDelta = new Vector2(statistic1Section.GetComponent<RectTransform>().sizeDelta.x, yVal);
        }
        // With offsetY 0 and a height of 40, the section is placed at y 0 and offsetY becomes 38
        // for the next one.
        statistic1Xfm.localPosition = new Vector3(0, offsetY, 0);
        offsetY += (statistic1Xfm.sizeDelta.y * 0.95f);
        
        SetAlternatingBgColor(statistic1Section.GetComponent<Image>());
    }
    
    /// <summary>
    /// Same steps as SetStatistic1Section, applied to the second statistic's label, value and
    /// section.
    /// </summary>
    public void SetStatistic2Section(KnowledgePanelEntryData data)
    {
        var stat = new KeyValuePair<string, object>(data.statistic2Label, data.statistic2Field);
        
        if (string.IsNullOrWhiteSpace($"{stat.Key}") || string.IsNullOrWhiteSpace(stat.Value.ToString()))    // if display statistic text is empty - hide the section
        {
            statistic2Section.alpha = 0;
            return;
        }

        statistic2Section.alpha = 1;
        
        statistic2Label.text = $"{stat.Key}";
        statistic2Field.text = (stat.Value is float) ? $"{(float)stat.Value}" : stat.Value.ToString();

        // sets the height of the statistic section depending on the height of the value it contains - the value typically starts as one line of text and increases depending upon length of value
        float yVal;
        if (statistic2Field.text.Length > statisticFieldHeightThreshold)
        {
            var deltaHeight = statistic2Field.text.Length/statisticFieldHeightThreshold;
            yVal = statistic2Section.GetComponent<RectTransform>().sizeDelta.y * (deltaHeight + 0.9f );
            statistic2Section.GetComponent<RectTransform>().sizeDelta = new Vector2(statistic2Section.GetComponent<RectTransform>().sizeDelta.x, yVal);
        }
        else
        {
            yVal = statistic2Section.GetComponent<RectTransform>().sizeDelta.y * 1.0f;
            statistic2Section.GetComponent<RectTransform>().sizeDelta = new Vector2(statistic2Section.GetComponent<RectTransform>().sizeDelta.x, yVal);
        }
        statistic2Xfm.localPosition = new Vector3(0, offsetY, 0);
        offsetY += (statistic2Xfm.sizeDelta.y * 0.95f);
        
        SetAlternatingBgColor(statistic2Section.GetComponent<Image>());
    }
    
    /// <summary>
    /// Same steps as SetStatistic1Section, applied to the third statistic's label, value and
    /// section.
    /// </summary>
    public void SetStatistic3Section(KnowledgePanelEntryData data)
    {
        var stat = new KeyValuePair<string, object>(data.statistic3Label, data.statistic3Field);
        
        if (string.IsNullOrWhiteSpace($"{stat.Key}") || string.IsNullOrWhiteSpace(stat.Value.ToString()))    // if display statistic text is empty - hide the section
        {
            statistic3Section.alpha = 0;
            return;
        }

        statistic3Section.alpha = 1;
        
        statistic3Label.text = $"{stat.Key}";
        statistic3Field.text = (stat.Value is float) ? $"{(float)stat.Value}" : stat.Value.ToString();

        // sets the height of the statistic section depending on the height of the value it contains - the value typically starts as one line of text and increases depending upon length of value
        float yVal;
        if (statistic3Field.text.Length > statisticFieldHeightThreshold)
        {
            var deltaHeight = statistic3Field.text.Length/statisticFieldHeightThreshold;
            yVal = statistic3Section.GetComponent<RectTransform>().sizeDelta.y * (deltaHeight + 0.9f );
            statistic3Section.GetComponent<RectTransform>().sizeDelta = new Vector2(statistic3Section.GetComponent<RectTransform>().sizeDelta.x, yVal);
        }
        else
        {
            yVal = statistic3Section.GetComponent<RectTransform>().sizeDelta.y * 1.0f;
            statistic3Section.GetComponent<RectTransform>().sizeDelta = new Vector2(statistic3Section.GetComponent<RectTransform>().sizeDelta.x, yVal);
        }
        statistic3Xfm.localPosition = new Vector3(0, offsetY, 0);
        offsetY += (statistic3Xfm.sizeDelta.y * 0.95f);
        
        SetAlternatingBgColor(statistic3Section.GetComponent<Image>());
    }
    
    /// <summary>
    /// Same steps as SetStatistic1Section, applied to the fourth statistic's label, value and
    /// section.
    /// </summary>
    public void SetStatistic4Section(KnowledgePanelEntryData data)
    {
        var stat = new KeyValuePair<string, object>(data.statistic4Label, data.statistic4Field);
        
        if (string.IsNullOrWhiteSpace($"{stat.Key}") || string.IsNullOrWhiteSpace(stat.Value.ToString()))    // if display statistic text is empty - hide the section
        {
            statistic4Section.alpha = 0;
            return;
        }

        statistic4Section.alpha = 1;
        
        statistic4Label.text = $"{stat.Key}";
        statistic4Field.text = (stat.Value is float) ? $"{(float)stat.Value}" : stat.Value.ToString();

        // sets the height of the statistic section depending on the height of the value it contains - the value typically starts as one line of text and increases depending upon length of value
        float yVal;
        if (statistic4Field.text.Length > statisticFieldHeightThreshold)
        {
            var deltaHeight = statistic4Field.text.Length/statisticFieldHeightThreshold;
            yVal = statistic4Section.GetComponent<RectTransform>().sizeDelta.y * (deltaHeight + 0.9f );
            statistic4Section.GetComponent<RectTransform>().sizeDelta = new Vector2(statistic4Section.GetComponent<RectTransform>().sizeDelta.x, yVal);
        }
        else
        {
            yVal = statistic4Section.GetComponent<RectTransform>().sizeDelta.y * 1.0f;
            statistic4Section.GetComponent<RectTransform>().sizeDelta = new Vector2(statistic4Section.GetComponent<RectTransform>().sizeDelta.x, yVal);
        }
        statistic4Xfm.localPosition = new Vector3(0, offsetY, 0);
        offsetY += (statistic4Xfm.sizeDelta.y * 0.95f);
        
        SetAlternatingBgColor(statistic4Section.GetComponent<Image>());
    }

    /// <summary>The knowledge panel's view as the databank held it: a canvas group for each of its sections.</summary>
    public static KnowledgePanelUI CreateView(Transform parent)
    {
        // Each section becomes a child object named after it that holds a CanvasGroup; the local
        // function keeps every part parented under the panel, in the same order Set fills them.
        var panel = UIMenu.CreatePart<KnowledgePanelUI>("KnowledgePanel", parent);
        CanvasGroup Section(string name) => UIMenu.CreatePart<CanvasGroup>(name, panel.transform);
        panel.quoteSection = Section("Quote");
        panel.longDescriptionSection = Section("LongDescription");
        panel.categorySection = Section("Category");
        panel.techTreeSection = Section("TechTree");
        panel.fuelSection = Section("Fuel");
        panel.biomeSection = Section("Biome");
        panel.harvestableSection = Section("Harvestable");
        panel.yieldSection = Section("Yield");
        panel.statisticLabelSection = Section("Statistics");
        panel.statistic1Section = Section("Statistic1");
        panel.statistic2Section = Section("Statistic2");
        panel.statistic3Section = Section("Statistic3");
        panel.statistic4Section = Section("Statistic4");
        return panel;
    }
}
