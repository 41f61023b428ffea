/*
 * Holds an id, a play time and lists of cut-scene sequence data keyed by int, all assigned by its
 * constructor.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProductionSceneData
{
   public int Id;
   public float  PlayTime;

   public Dictionary<int, List<CutSceneSequenceData>> ProductionSequenceDatas;

   public ProductionSceneData( int id, float playTime, Dictionary<int, List<CutSceneSequenceData>> productionSequenceDatas )
   {
      Id = id;
      PlayTime = playTime;
      ProductionSequenceDatas = productionSequenceDatas;
   }
}
