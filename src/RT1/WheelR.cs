/*
 * Animates a roulette ball onto a chosen pocket of a turning wheel. SpinWheelSeq1 takes 36-point
 * runs from three rings (outer track, inner track, pockets) and reverses them so the pocket run
 * ends on the winner. It then chains LeanTween moves across the rings while the wheel turns.
 * SpinWheel instead laps the outer track and hands over to SpinWheel1, which switches to a second
 * ball driven by an Animator state named after the number. Pockets are looked up in placeHolders
 * by number, and numbers gives their order around the wheel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RT1
{
    public class WheelR : MonoBehaviour
    {
        /// <summary>
        /// Indexed by pocket number, not by wheel position; numbers maps a wheel position to its
        /// pocket number.
        /// </summary>
        public Transform[] placeHolders;
        public Transform Ball, Ball1;
        public Transform[] paths;
        public Transform[] outerPaths;
        public int target;
        public int[] pathIndex;
        public Vector3[] finalPath;
        public GameObject wheelImage;
        /// <summary>
        /// Pocket numbers in wheel order. Position i here pairs with paths[i] and outerPaths[i] in
        /// the index arithmetic below.
        /// </summary>
        public int[] numbers = new int[] { 0, 28, 9, 26, 30, 11, 7, 20, 32, 17, 5, 22, 34, 15, 3, 24, 36, 13, 1, 37, 27, 10, 25, 29, 12, 8, 19, 31, 18, 6, 21, 33, 16, 4, 23, 35, 14, 2 };
        public List<Transform> pointssss = new List<Transform>();
        /// <summary>
        /// SpinWheel1 fills this with numbers reversed; it is sized for exactly 38 entries.
        /// </summary>
        int[] finalNumbers = new int[38];
        /// <summary>
        /// reversePath and reversePlaceHolder hold the track and pocket transforms in that reversed
        /// order, so index i in all three refers to the same wheel slot.
        /// </summary>
        Transform[] reversePath = new Transform[38];
        Transform[] reversePlaceHolder = new Transform[38];
        public bool createPaths;
        public string winNum;
        public List<Transform> placeHolderPathR, movePathR, outerPathR;
        public Transform placeHolderHolder, movePathHolder, outerPathHolder;
        int previewIndex;
        public Transform startPoint;
        // Start is called before the first frame update
        void Start()
        {
            // The lists are emptied so a run starts with no waypoints left over from the Inspector
            // or an earlier play.
            placeHolderPathR.Clear();
            movePathR.Clear();
            outerPathR.Clear();
            Ball.gameObject.SetActive(false);

            int i = 0;
            Vector3[] arr = new Vector3[paths.Length];
            foreach (Transform item in paths)
            {
                arr[i++] = item.position;
            }
            Reset();
        }

        public void StartWheelSpin(int speed)
        {
            // Both the wheel and its image get the same rotation so they stay aligned; a larger
            // speed means a longer, slower turn, which replaces the one running.
            LeanTween.cancel(gameObject);
            LeanTween.cancel(wheelImage);
            LeanTween.rotateAroundLocal(gameObject, Vector3.back, 360, speed).setLoopType(LeanTweenType.clamp);
            LeanTween.rotateAroundLocal(wheelImage, Vector3.back, 360, speed).setLoopType(LeanTweenType.clamp);
        }
        public void StopWheelSpin()
        {
            Ball.gameObject.SetActive(false);
            LeanTween.cancel(gameObject);
            LeanTween.cancel(wheelImage);
        }

        /// <summary>
        /// Editor preview: ticking createPaths runs one SpinWheelSeq1 for the next number in wheel
        /// order. The flag is then cleared, so each tick fires once rather than on every gizmo
        /// redraw.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (createPaths)
            {
                if(previewIndex >= numbers.Length)
                {
                    previewIndex = 0;
                }
                winNum = numbers[previewIndex].ToString();
                SpinWheelSeq1(winNum);
                previewIndex++;
                createPaths = false;
            }
        }

        /// <summary>
        /// lucky must parse as an integer, because int.Parse throws otherwise. A number absent from
        /// numbers leaves index at 0.
        /// </summary>
        public void SpinWheelSeq1(string lucky)
        {
            Ball.gameObject.SetActive(true);
            Ball1.gameObject.SetActive(false);
            // Parks the hidden second ball at a fixed local spot; this route moves Ball, not
            // Ball1.
            Ball1.transform.localPosition = new Vector3(0, -175f, -10);
            int luckyNumber = int.Parse(lucky);
            List<Vector3> phPt = new List<Vector3>();
            List<Vector3> mPt = new List<Vector3>();
            List<Vector3> oPt = new List<Vector3>();

            placeHolderPathR.Clear();
            phPt.Clear();
            int index = 0;
            int toBeChangedIndex, difference, outerStartIndex;
            for (int i = 0; i < numbers.Length; i++)
            {
                if (numbers[i] == luckyNumber) index = i;
            }
            toBeChangedIndex = 0;
            difference = 0;
            outerStartIndex = 0;

            // Collects up to 36 pockets in wheel order, starting at the winning one. Example with
            // 38 placeholders: lucky 11 is at index 5, so indices 5..37 give 33 pockets and
            // toBeChangedIndex ends at 38, which wraps to 0 below. The next loop then adds
            // numbers[0..2] to reach 36 and sets toBeChangedIndex to 3.
            for (int i = index; i < placeHolders.Length; i++)
            {
                if (placeHolderPathR.Count < 36)
                {
                    placeHolderPathR.Add(placeHolders[numbers[i]]);
                    phPt.Add(placeHolders[numbers[i]].localPosition);
                    toBeChangedIndex = i + 1;
                }

            }
            // Only a run that reaches the last slot gives 38. Index 0 or 1 fills 36 pockets
            // earlier and leaves 36 or 37, which the inner-track loop uses as is.
            if (toBeChangedIndex >= 38) toBeChangedIndex = 0;
            Debug.Log(toBeChangedIndex);
            Debug.Log("Placeholder length : " + placeHolderPathR.Count + " phase 1");
            if (placeHolderPathR.Count < 36)
            {
                Debug.Log("Differance : " + (36 - placeHolderPathR.Count));
                difference = 36 - placeHolderPathR.Count;
                for (int i = 0; i < difference; i++)
                {
                    Debug.Log(i);
                    placeHolderPathR.Add(placeHolders[numbers[i]]);
                    phPt.Add(placeHolders[numbers[i]].localPosition);
                    toBeChangedIndex = difference;
                }
            }
            Debug.Log("Placeholder length : " + placeHolderPathR.Count + " phase 2");

            Debug.Log(toBeChangedIndex);
            movePathR.Clear();
            mPt.Clear();
            // The inner track resumes at the wheel slot just past the last collected pocket, again
            // taking 36 points with wrap-around. outerPaths is then entered at the sibling index
            // of the last track point added. The rings therefore line up only if outerPaths
            // follows that same child order.
            for (int i = toBeChangedIndex; i < paths.Length; i++)
            {
                if (movePathR.Count < 36)
                {
                    movePathR.Add(paths[i]);
                    mPt.Add(paths[i].localPosition);
                    outerStartIndex = paths[i].GetSiblingIndex();
                }
            }
            Debug.Log("Move Path length : " + movePathR.Count + " phase 1");
            if (movePathR.Count < 36)
            {
                toBeChangedIndex = 36 - movePathR.Count;
                for (int i = 0; i < toBeChangedIndex; i++)
                {
                    movePathR.Add(paths[i]);
                    mPt.Add(paths[i].localPosition);
                    outerStartIndex = paths[i].GetSiblingIndex();
                }
            }

            outerPathR.Clear();
            oPt.Clear();
            Debug.Log(outerStartIndex + " outer start point");
            for (int i = outerStartIndex; i < outerPaths.Length; i++)
            {
                if (outerPathR.Count < 36)
                {
                    outerPathR.Add(outerPaths[i]);
                    oPt.Add(outerPaths[i].localPosition);
                }
            }
            if (outerPathR.Count < 36)
            {
                outerStartIndex = 36 - outerPathR.Count;
                for (int i = 0; i < outerStartIndex; i++)
                {
                    outerPathR.Add(outerPaths[i]);
                    oPt.Add(outerPaths[i].localPosition);
                }
            }

            // Reversing puts the winning pocket last, so the final tween stops on it. The 36
            // points divide evenly into LTBezierPath's four-point segments.
            placeHolderPathR.Reverse();
            phPt.Reverse();
            Vector3[] placeHolderPoints = phPt.ToArray();
            LTBezierPath bezierPHPath = new LTBezierPath(placeHolderPoints);

            // Drops the four points collected first, which after reversal would form the last
            // segment. This leaves 32 points, still a multiple of four.
            for (int i = 0; i < 4; i++)
            {
                movePathR.RemoveAt(0);
                mPt.RemoveAt(0);
            }

            movePathR.Reverse();
            mPt.Reverse();
            Vector3[] movePathPoints = mPt.ToArray();
            LTBezierPath bezierMPath = new LTBezierPath(movePathPoints);

            for (int i = 0; i < 4; i++)
            {
                outerPathR.RemoveAt(0);
                oPt.RemoveAt(0);
            }
            outerPathR.Reverse();
            oPt.Reverse();
            Debug.Log(oPt.Count);
            LTBezierPath bezierOPath = new LTBezierPath(oPt.ToArray());


            // Each stage reparents the ball to the holder of the points it follows next, since
            // those points are local positions. The short hops close the gap between one ring's
            // end and the next ring's start. Timeline: outer ring 1.8 s, hop 0.4 s, track 2.2 s,
            // hop 0.3 s, pockets 2.3 s, 7 s in all, against one 4 s wheel turn.
            Ball.SetParent(outerPathHolder);
            StartWheelSpin(4);
            LeanTween.moveLocal(Ball.gameObject, bezierOPath.pts, 1.8f).setOrientToPath(false).setOnComplete(() =>
            {
                Ball.SetParent(movePathHolder);
                 LeanTween.moveLocal(Ball.gameObject, movePathPoints[0], 0.4f).setOnComplete(() =>
                    {
                        Debug.Log("Outer path Complete");
                        LeanTween.moveLocal(Ball.gameObject, bezierMPath.pts, 2.2f).setOrientToPath(false).setOnComplete(() =>
                    {
                        Ball.SetParent(placeHolderHolder);
                        LeanTween.moveLocal(Ball.gameObject, placeHolderPoints[0], 0.3f).setOnComplete(() =>
                        {
                            Debug.Log("Move path Complete");
                            LeanTween.moveLocal(Ball.gameObject, bezierPHPath.pts, 2.3f).setOnComplete(() =>
                            {
                                // On arrival Ball1 gets the winning pocket as its target and
                                // FixPos stops Ball's tweens. The wheel then restarts with a
                                // slower 8 s turn.
                                LeanTween.cancel(Ball1.gameObject);
                                Ball1.GetComponent<Ball>().target = placeHolders[int.Parse(lucky)];
                                FixPos();
                                StartWheelSpin(8);
                                Debug.Log("spinComplete");
                            });
                        });
                    });
                });
            });
        }

        /// <summary>
        /// setRepeat(-1) repeats the lap until the ball's tweens are cancelled.
        /// </summary>
        private void FollowOuterPath()
        {
            List<Vector3> pathPoints = new List<Vector3>();
            foreach (Transform item in outerPaths)
            {
                pathPoints.Add(item.localPosition);
            }

            LTBezierPath bezierPath = new LTBezierPath(pathPoints.ToArray());
            LeanTween.moveLocal(Ball.gameObject, bezierPath.pts, 1f).setOrientToPath(false).setRepeat(-1);
        }

        /// <summary>
        /// Second route: a 1 s lap of the full outer ring repeated four times, then a curved run
        /// over the first half of outerPaths. After that Ball is hidden and Ball1 takes over in
        /// SpinWheel1.
        /// </summary>
        public void SpinWheel(string lucky)
        {
            Ball.gameObject.SetActive(true);
            Ball1.gameObject.SetActive(false);
            Ball1.transform.localPosition = new Vector3(0, -175f, -10);
            List<Vector3> pathPoints = new List<Vector3>();
            foreach (Transform item in outerPaths)
            {
                pathPoints.Add(item.localPosition);
            }

            Vector3[] arr = pathPoints.ToArray();
           LTBezierPath bezierPath = new LTBezierPath(arr);
            

                LeanTween.moveLocal(Ball.gameObject, bezierPath.pts, 1f).setOrientToPath(false).setRepeat(4).setOnComplete(() =>
                    {
                        pathPoints.Clear();
                        for (int i = 0; i < outerPaths.Length/2; i++)
                        {
                            pathPoints.Add(outerPaths[i].localPosition);
                        }

                        arr = pathPoints.ToArray();
                        bezierPath = new LTBezierPath(arr);

                        LeanTween.moveLocal(Ball.gameObject, bezierPath.pts, 1f).setOrientToPath(false).setMoveCurvedLocal().setOnComplete(() =>
                        {
                            Ball.gameObject.SetActive(false);
                            Ball1.gameObject.SetActive(true);
                            SpinWheel1(lucky);
                        });
                    });
        }

        /// <summary>
        /// Rebuilds numbers, paths and pockets in reversed wheel order, then finds the winner's
        /// position in that order. luckyIndex starts as the pocket number only so it can pick
        /// luckyPlaceHolder; the search overwrites it.
        /// </summary>
        void SpinWheel1(string lucky)
        {
            List<Vector3> pPts = new List<Vector3>();
            int luckyIndex = int.Parse(lucky);
            pointssss.Clear();
            Transform luckyPlaceHolder = placeHolders[luckyIndex];
            for (int i = 0; i < numbers.Length; i++)
            {
                finalNumbers[i] = numbers[37 - i];
            }
            // paths must hold exactly 38 transforms. With fewer, paths[37 - i] is out of range on
            // the first step; with more, the loop overruns reversePath.
            for (int i = 0; i < paths.Length; i++)
            {
                reversePath[i] = paths[37 - i];
            }
            for (int i = 0; i < placeHolders.Length; i++)
            {
                reversePlaceHolder[i] = placeHolders[finalNumbers[i]];
            }
            for(int i = 0; i < finalNumbers.Length; i++)
            {
                if (finalNumbers[i] == int.Parse(lucky)) luckyIndex = i;
            }
            // Collects the 12 wheel slots before the winner, taking two pockets then two track
            // points in turn. cycleStep 0 and 1 pick a pocket, 2 and 3 pick a track point, then it
            // resets. Example: luckyIndex 20 takes slots 8..19.
            int cycleStep = 0;
            if(luckyIndex > 12)
            {
                for (int i = luckyIndex - 12; i < luckyIndex; i++)
                {
                    if (cycleStep == 4) cycleStep = 0;
                    if(cycleStep < 2)
                    {
                        pointssss.Add(reversePlaceHolder[i]);
                        pPts.Add(reversePlaceHolder[i].localPosition);
                        cycleStep++;

                    }
                    else
                    {
                        pointssss.Add(reversePath[i]);
                        pPts.Add(reversePath[i].localPosition);
                        cycleStep++;
                    }

                }
            }
            else
            {
                
                // Takes positions 26+luckyIndex to 36, one short of 12 because index 37 is skipped, then
                // continues from 0 to luckyIndex.
                for (int i = 26 + luckyIndex; i < 37; i++)
                {
                    if (cycleStep == 4) cycleStep = 0;
                    if (cycleStep < 2)
                    {
                        pointssss.Add(reversePlaceHolder[i]);
                        pPts.Add(reversePlaceHolder[i].localPosition);
                        cycleStep++;

                    }
                    else
                    {
                        pointssss.Add(reversePath[i]);
                        pPts.Add(reversePath[i].localPosition);
                        cycleStep++;
                    }

                }
                // Example: luckyIndex 5 takes slots 31..36, then 0..4, eleven points in all.
                // luckyIndex 12 skips the first loop and takes 0..11.
                for (int i = 0; i < luckyIndex; i++)
                {
                    if (cycleStep == 4) cycleStep = 0;
                    if (cycleStep < 2)
                    {
                        pointssss.Add(reversePlaceHolder[i]);
                        pPts.Add(reversePlaceHolder[i].localPosition);
                        cycleStep++;

                    }
                    else
                    {
                        pointssss.Add(reversePath[i]);
                        pPts.Add(reversePath[i].localPosition);
                        cycleStep++;
                    }
                }
            }
            

            // The winning pocket always ends the list, and Ball1 is placed on the first point.
            pointssss.Add(luckyPlaceHolder);
            pPts.Add(luckyPlaceHolder.localPosition);
            Ball1.localPosition = pointssss[0].localPosition;
            Vector3[] pointPositions = pPts.ToArray();
            Transform[] pointTransforms = pointssss.ToArray();


            Ball1.gameObject.SetActive(true);
            LeanTween.cancel(Ball1.gameObject);
            // Ball1 is then moved by the wheel's Animator, which must have a state named exactly
            // as lucky, for example "7". Speed 0.5 plays that state at half rate, and FixPos
            // disables the Animator again.
            Ball1.GetComponent<Ball>().target = placeHolders[int.Parse(lucky)];
            GetComponent<Animator>().enabled = true;
            GetComponent<Animator>().Play(lucky);
            GetComponent<Animator>().speed = 0.5f;
        }

        public void ChangeSpeed0()
        {
        }

        /// <summary>
        /// Stops Ball's tweens and the wheel Animator, then raises the fixPos flag on Ball's Ball
        /// component.
        /// </summary>
        public void FixPos()
        {
            LeanTween.cancel(Ball.gameObject);
            GetComponent<Animator>().enabled = false;
            Debug.Log("fix pos started");
            Ball.GetComponent<Ball>().fixPos = true;
        }

        /// <summary>
        /// Returns Ball to its fixed local start point and hides both balls; Start calls this.
        /// </summary>
        public void Reset()
        {
            Ball.transform.localPosition = new Vector3(-0.01501465f, 1.667f, -7.27f);
            Ball.gameObject.SetActive(false);
            Ball1.gameObject.SetActive(false);
        }
    }
}
