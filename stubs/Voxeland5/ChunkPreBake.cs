// Stand-in for Voxeland5.ChunkPreBake: the bounds, centre and id of a pre-baked terrain chunk.
using UnityEngine;

namespace Voxeland5
{
}
