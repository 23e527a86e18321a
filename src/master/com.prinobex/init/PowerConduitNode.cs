using System;

[Serializable]
public struct PowerConduitNode {
}
