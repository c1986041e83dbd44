/*
 * Turns a batch of scorched-earth map pieces into objects that can switch between a scorched_earth
 * form and a lava form. Each piece's position is snapped to a grid, and the piece gets a
 * Transformable with a scorched_earth form whose behaviours include its sprite and a
 * ScorchedEarthRevert timed from the volcano1 config. CreateGrid then lays the snapped positions
 * into a column and row array and links each cell to its up, down, left and right neighbours. The
 * neighbour pattern picks a straight, corner or end lava sprite and a rotation. Each lava piece is
 * customized through the wired-in lava slow and burn customizations, gets its lava form added, and
 * is set back to scorched_earth.
 */
using UnityEngine;
using System.Collections.Generic;

public class TransformableScorchedEarthCustomization : MapObjectCustomization {
    public const string LAVA_SPRITE_STRAIGHT_KEY = "water_straight";
    public const string LAVA_SPRITE_CORNER_KEY = "water_corner";
    public const string LAVA_SPRITE_END_KEY = "water_small";
    public const string SCORCHED_EARTH_SPRITE = "scorched_earth";
    public const string LAVA_FORM_KEY = "lava";
    public const string SCORCHED_EARTH_FORM_KEY = "scorched_earth";
    public const string VOLCANO_1_KEY = "volcano1";

    /// <summary>
    /// Snap rounds each coordinate to a multiple of gridSize and then shifts it by gridSize times
    /// anchor, so with the defaults every snapped x and y ends in .5.
    /// </summary>
    public Vector2 gridSize = new Vector2(1f, 1f);
    public Vector2 anchor = new Vector2(0.5f, 0.5f);

    /// <summary>
    /// Both must be assigned before the batch Customize reaches a lava piece, since they are
    /// dereferenced without checks. They are called directly for each lava piece, not through a
    /// handler.
    /// </summary>
    public LavaSlowCustomization lavaSlowCustomization;
    public LavaBurnCustomization lavaBurnCustomization;

    public override void Customize(MapObjectCategory category, GameObject mapObject) {
        if (category == MapObjectCategory.ScorchedEarth) {
        }
    }

    /// <summary>
    /// Empty or null input returns at once, which also keeps CreateGrid from reading positions[0]
    /// of an empty list.
    /// </summary>
    public override void Customize(MapObjectCategory category, List<GameObject> mapObjects) {
        if (mapObjects == null || mapObjects.Count == 0) {
			return;
		}

        if (category != MapObjectCategory.ScorchedEarth) {
			return;
		}
        
        // positions collects the snapped points for CreateGrid, and vector3ToGameObject maps the
        // same x+y string key back to the piece that produced it.
        List<Vector3> positions = new List<Vector3>();
        Dictionary<string, GameObject> vector3ToGameObject = new Dictionary<string, GameObject>();
        
        foreach(GameObject mapObject in mapObjects) {
            //Snap positions to integers evenly spaced from the applied anchor.
            Vector3 snapPos = (Vector3)Snap(mapObject.transform.position, gridSize, anchor);
            // Snap returns a Vector2, so the cast leaves z at 0 and the original depth is restored
            // here.
            snapPos.z = mapObject.transform.position.z;            

            positions.Add(snapPos);
            // The key is the two coordinates' strings joined with no separator, built the same way
            // CreateGrid builds cell keys. Two pieces that snap to the same x and y make Add
            // throw.
            vector3ToGameObject.Add(snapPos.x.ToString() + snapPos.y.ToString(), mapObject);

            Transformable transformable = mapObject.GetComponent<Transformable>();

            if (transformable == null) {
                transformable = mapObject.AddComponent<Transformable>();
            }

            // The scorched_earth form records the unsnapped position and the current rotation,
            // unlike the lava form, which uses the snapped position.
            Transformable.Form form = new Transformable.Form();

            form.key = SCORCHED_EARTH_FORM_KEY;
            form.name = SCORCHED_EARTH_FORM_KEY;
            form.position = mapObject.transform.position;

            form.rotation = new Vector3(mapObject.transform.eulerAngles.x,
                                        mapObject.transform.eulerAngles.y,
                                        mapObject.transform.eulerAngles.z);

            form.spriteKey = SCORCHED_EARTH_SPRITE;

            tk2dSprite sprite = mapObject.GetComponent<tk2dSprite>();
            form.behaviors.Add(sprite);

            BoxTrigger trigger = mapObject.GetComponent<BoxTrigger>();

            if (trigger == null) {
                trigger = mapObject.AddComponent<BoxTrigger>();
            }

            form.triggerType = typeof(BoxTrigger);

            // volcano1's LavaPiecesDuration becomes every piece's revert time. The lookup repeats
            // per piece, and its result must resolve because it is dereferenced.
            Volcano volcano = gameConfig.GetVolcanoWithId(VOLCANO_1_KEY);

            // A new ScorchedEarthRevert is added on each call, and the lava form below fetches
            // this same component back with GetComponent.
            ScorchedEarthRevert revert = mapObject.AddComponent<ScorchedEarthRevert>();

            revert.transformable = transformable;
            revert.revertTime = volcano.LavaPiecesDuration;

            form.behaviors.Add(revert);

            transformable.AddForm(form);
        }

        // CreateGrid sorts positions in place. From here on only the snapped values matter, and
        // each cell's key leads back to its game object.
        GridData[,] grid = CreateGrid(positions);

        //Start going through each element in the grid to instantiate given their 
        //locations. 
        foreach (GridData data in grid) {
            bool hasUpNeighbour = false;
            bool hasDownNeighbour = false;
            bool hasLeftNeighbour = false;
            bool hasRightNeighbour = false;

            // Cells with no snapped position stay null in the grid and are skipped.
            if (data == null) {
                continue;
            }

            hasUpNeighbour = data.neighbours.Up != null;
            hasDownNeighbour = data.neighbours.Down != null;
            hasLeftNeighbour = data.neighbours.Left != null;
            hasRightNeighbour = data.neighbours.Right != null;
                        
            // The indexer throws if the key was not stored by the first loop. Keys match only when
            // the cell's computed coordinate formats to the same string as the snapped position.
            GameObject go = vector3ToGameObject[data.key];

            Transformable transformable = go.GetComponent<Transformable>();

            if (transformable == null) {
                transformable = go.AddComponent<Transformable>();
            }

            Transformable.Form form = new Transformable.Form();

            form.key = LAVA_FORM_KEY;
            
            tk2dSprite sprite = go.GetComponent<tk2dSprite>();
            transformable.sprite = sprite;
            form.behaviors.Add(sprite);

            ScorchedEarthRevert revert = go.GetComponent<ScorchedEarthRevert>();
            form.behaviors.Add(revert);

            // The branches are tried in order and the first match wins. A cell with up, down and
            // left neighbours becomes a vertical straight, and one with left and right but not
            // both up and down becomes horizontal. Corners are reached only when neither full pair
            // is present, and ends need a single neighbour.
            if (hasUpNeighbour && hasDownNeighbour) {
                //Straight Vertical Lava - No rotation
                form.spriteKey = LAVA_SPRITE_STRAIGHT_KEY;
                form.position = data.position;
                form.rotation = new Vector3(go.transform.eulerAngles.x,
                                            go.transform.eulerAngles.y,
                                            go.transform.eulerAngles.z);

                form.name = LAVA_SPRITE_STRAIGHT_KEY;

            } else if (hasLeftNeighbour && hasRightNeighbour) {
                //Straight Horizontal Lava
                form.spriteKey = LAVA_SPRITE_STRAIGHT_KEY;
                form.position = data.position;
                // Horizontal pieces reuse the straight sprite turned 270 degrees (90 * 3) about z,
                // while the vertical case keeps the object's own z rotation.
                form.rotation = new Vector3(go.transform.eulerAngles.x, go.transform.eulerAngles.y, 90f * 3f);

                form.name = LAVA_SPRITE_STRAIGHT_KEY;

            } else if (hasLeftNeighbour && hasUpNeighbour) {
                //Curved right then up.
                form.spriteKey = LAVA_SPRITE_CORNER_KEY;
                form.position = data.position;
                form.rotation = new Vector3(go.transform.eulerAngles.x,
                                            go.transform.eulerAngles.y,
                                            go.transform.eulerAngles.z);

                form.name = LAVA_SPRITE_CORNER_KEY;

            } else if (hasRightNeighbour && hasUpNeighbour) {
                //Curves Left then Up
                form.spriteKey = LAVA_SPRITE_CORNER_KEY;
                form.position = data.position;
                form.rotation = new Vector3(go.transform.eulerAngles.x,
                                            go.transform.eulerAngles.x,
                                            -90f);

                form.name = LAVA_SPRITE_CORNER_KEY;

            } else if (hasLeftNeighbour && hasDownNeighbour) {
                //Curves Right then Down
                form.spriteKey = LAVA_SPRITE_CORNER_KEY;
                form.position = data.position;
                form.rotation = new Vector3(go.transform.eulerAngles.x,
                                            go.transform.eulerAngles.y,
                                            90f);

                form.name = LAVA_SPRITE_CORNER_KEY;

            } else if (hasRightNeighbour && hasDownNeighbour) {
                //Curves Left then Down
                form.spriteKey = LAVA_SPRITE_CORNER_KEY;
                form.position = data.position;
                form.rotation = new Vector3(go.transform.eulerAngles.x,
                                            go.transform.eulerAngles.y,
                                            -180f);

                form.name = LAVA_SPRITE_CORNER_KEY;

            } else if (hasUpNeighbour && !hasDownNeighbour && !hasLeftNeighbour && !hasRightNeighbour) {
                //Only an up piece of lava.
                form.spriteKey = LAVA_SPRITE_END_KEY;
                // End pieces are oriented by their one neighbour: up gives -180, down keeps the
                // object's z rotation, left gives -90 and right gives 90.
                form.position = data.position;
                form.rotation = new Vector3(go.transform.eulerAngles.x,
                                             go.transform.eulerAngles.y,
                                             -180f);

                form.name = LAVA_SPRITE_END_KEY;

            } else if (hasDownNeighbour && !hasUpNeighbour && !hasLeftNeighbour && !hasRightNeighbour) {
                //Only a down piece of lava.
                form.spriteKey = LAVA_SPRITE_END_KEY;
                form.position = data.position;
                form.rotation = new Vector3(go.transform.eulerAngles.x,
                                             go.transform.eulerAngles.y,
                                             go.transform.eulerAngles.z);

                form.name = LAVA_SPRITE_END_KEY;

            } else if (hasLeftNeighbour && !hasUpNeighbour && !hasDownNeighbour && !hasRightNeighbour) {
                //Only a left piece of lava.
                form.spriteKey = LAVA_SPRITE_END_KEY;
                form.position = data.position;
                form.rotation = new Vector3(go.transform.eulerAngles.x,
                                            go.transform.eulerAngles.y,
                                             -90f);

                form.name = LAVA_SPRITE_END_KEY;

            } else if (hasRightNeighbour && !hasUpNeighbour && !hasLeftNeighbour && !hasDownNeighbour) {
                //Only a right piece of lava.
                form.spriteKey = LAVA_SPRITE_END_KEY;
                form.position = data.position;
                form.rotation = new Vector3(go.transform.eulerAngles.x,
                                            go.transform.eulerAngles.y,
                                            90f);

                form.name = LAVA_SPRITE_END_KEY;
            }

            // A cell with no neighbours matches no branch. With name still null, it keeps only its
            // scorched_earth form and gets no lava setup.
            if (form.name == null) {
                continue;
            }

            // The object's name becomes the lava sprite key, such as water_corner.
            go.name = form.name;
            sprite.SetSprite(form.spriteKey);

            // Unity defers Destroy to the end of the frame, so the Rigidbody still exists during
            // the calls below.
            Rigidbody rb = go.GetComponent<Rigidbody>();

            if (rb != null) {
                GameObject.Destroy(rb);
            }

            // Corner and straight pieces are customized as LavaPath, and end pieces, whose key
            // water_small contains small, as LavaPool. All three use a BoxTrigger trigger type.
            if (form.name.Contains("corner")) {
                lavaSlowCustomization.Customize(MapObjectCategory.LavaPath, go);
                lavaBurnCustomization.Customize(MapObjectCategory.LavaPath, go);

                form.triggerType = typeof(BoxTrigger);
            } else if (form.name.Contains("straight")) {
                lavaSlowCustomization.Customize(MapObjectCategory.LavaPath, go);
                lavaBurnCustomization.Customize(MapObjectCategory.LavaPath, go);

                form.triggerType = typeof(BoxTrigger);
            } else if (form.name.Contains("small")) {
                lavaSlowCustomization.Customize(MapObjectCategory.LavaPool, go);
                lavaBurnCustomization.Customize(MapObjectCategory.LavaPool, go);

                form.triggerType = typeof(BoxTrigger);
            }

            //GetComponents
            LavaSlowEffectPlacer slowPlacer = go.GetComponent<LavaSlowEffectPlacer>();
            // These components are fetched after the lava customizations ran, so any that those
            // calls attached can be included in the lava form's behaviours.
            form.behaviors.Add(slowPlacer);
            FireEffect fire = go.GetComponent<FireEffect>();
            form.behaviors.Add(fire);

            transformable.AddForm(form);
            // The lava form is stored, but the piece is set back to scorched_earth, so it starts
            // as scorched earth even though its sprite was just set to the lava key.
            transformable.SetForm(SCORCHED_EARTH_FORM_KEY, false);
        }
    }

    /// <summary>
    /// Example with gridSize (1, 1) and anchor (0.5, 0.5): x 3.4 rounds to 3, times 1, plus 0.5
    /// gives 3.5, and x -2.6 gives -3 + 0.5 = -2.5.
    /// </summary>
    private Vector2 Snap(Vector3 position, Vector2 gridSize, Vector2 anchor) {
        return new Vector2 {
            //round(pos/gridsize)*gridsize + gridSize*anchor
            x = Mathf.Round(position.x / gridSize.x) * gridSize.x + (gridSize.x * anchor.x),
            y = Mathf.Round(position.y / gridSize.y) * gridSize.y + (gridSize.y * anchor.y),
        };
    }

    //Takes a list of positions of known size. Returns a 2D grid of
    //the positions enabling retrieval of grid rows and columns.
    private GridData[,] CreateGrid(List<Vector3> positions, float gridWidth = 100f, float gridHeight = 100f) {
        //Calculate the grid width and height.
        positions.Sort((item1, item2) => item1.x.CompareTo(item2.x));
        // Sorting by x and then by y reorders the caller's list in place. Each sort is used only
        // to read a minimum and maximum, and positions must not be empty.
        float minX = positions[0].x;
        float maxX = positions[positions.Count - 1].x;

        positions.Sort((item1, item2) => item1.y.CompareTo(item2.y));
        float minY = positions[0].y;
        float maxY = positions[positions.Count - 1].y;

        // Dividing by the cell size before subtracting and truncating gives the count. With the
        // default 100 and x from 50 to 250, (2.5 - 0.5) truncates to 2, plus 1 gives 3 columns.
        int gridColumns = (int)((maxX / gridWidth) - (minX / gridWidth)) + 1;
        int gridRows = (int)((maxY / gridHeight) - (minY / gridHeight)) + 1;

        //Create dictionary to get positions for grid key. Also to get key from position.
        Dictionary<string, Vector3> keyToPosition = new Dictionary<string, Vector3>();

        // Keys use the same joined-string format as the caller's map, and a duplicate x and y
        // would make Add throw.
        foreach(Vector3 pos in positions) {
            keyToPosition.Add(pos.x.ToString() + pos.y.ToString(), pos);
        }
        //Start evaluating positions
        GridData[,] grid = new GridData[gridColumns, gridRows];

        // Columns are walked in turn with rows ascending, so for each cell the one below (row - 1)
        // and the one to the left (column - 1) have already been visited. Links are therefore made
        // back toward them.
        for (int currColumn = 0; currColumn < gridColumns; ++currColumn) {
            for (int currRow = 0; currRow < gridRows; ++currRow) {
				// Cell coordinates are rebuilt as the minimum plus index times cell size. A
				// snapped position lands in the grid only if it sits on that lattice and its key
				// string matches exactly.
				float calcCurrX = (currColumn * gridWidth) + minX;
				float calcCurrY = (currRow * gridHeight) + minY;

                string calcKey = calcCurrX.ToString() + calcCurrY.ToString();

			    if (keyToPosition.ContainsKey (calcKey)) {
                    GridData data = new GridData();

                    data.key = calcKey;
					data.position = keyToPosition[calcKey];

					data.row = currRow;
					data.column = currColumn;

					grid [currColumn, currRow] = data;					

					// Row grows with y, so the earlier row is Down and the new cell becomes its Up
					// neighbour. Down is assigned even when that cell is null.
					if (currRow - 1 >= 0) {
						GridData lastRowLastCol = grid[currColumn, currRow - 1];
						
						if (lastRowLastCol != null) {
						lastRowLastCol.neighbours.Up = data;
						}
						
						data.neighbours.Down = lastRowLastCol;
					}
					
					// Likewise the earlier column is Left, and the new cell becomes its Right
					// neighbour.
					if (currColumn - 1 >= 0) {
						GridData lastColumnLastRow = grid[currColumn - 1, currRow];

						if (lastColumnLastRow != null) {
							lastColumnLastRow.neighbours.Right = data;
						}

						data.neighbours.Left = lastColumnLastRow;
					}
				}
			}
		}

		return grid;
    }

	//Intentional - Collection of related internal classes. Not extending.
	private class Neighbours {
		/// <summary>
		/// Each link points to the adjacent filled cell or stays null, and CreateGrid sets both
		/// sides of a pair.
		/// </summary>
		public GridData Up;
		public GridData Left;
		public GridData Right;
		public GridData Down;
	}

	/// <summary>
	/// One filled grid cell. key is the joined x+y string that leads back to the game object,
	/// position is the snapped point, and row and column are its indexes in the array.
	/// </summary>
	private class GridData {
		public string key;
		public int row;
		public int column;
		public Vector3 position;
		public Neighbours neighbours = new Neighbours();
	}
}
