/*
 * Serializable per-player record of a builder owner and a model count reset on setup.
 */
using System;

[Serializable]
public class ResourceVisualPerPlayer
{
  public PlayerBuilder owner;
  public int numModels;

  public void CreateNewEmptyModelsForPhysicalRes(PlayerBuilder builder)
  {
    owner = builder;
    numModels = 0;
  }
}
