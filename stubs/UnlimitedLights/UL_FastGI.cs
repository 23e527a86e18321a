// Stand-in for Unlimited Lights' UL_FastGI: the fast GI light component that lists hold; nothing is lit.
using UnityEngine;

public class UL_FastGI : MonoBehaviour { }
