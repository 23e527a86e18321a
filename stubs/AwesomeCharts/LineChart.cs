// Stand-in for AwesomeCharts' LineChart: a chart is drawn UI, so here it is a component that draws nothing.
using UnityEngine;

namespace AwesomeCharts
{
    public class LineChart : MonoBehaviour
    {
    }
}
