/*
 * Checks how CameraDeviceManager matches the cameras it already tracks against a fresh list, by
 * calling its private GetUpdatedCameras through reflection. The test builds a manager without
 * running its constructor, puts a hand-made tracked collection into its private camerasObservable
 * field, and reads the method's sequence of (tracked index, new instance) pairs. Matching goes by
 * id alone: a known id with a new model name is reported at its old position, an unknown id is
 * left out of the pairs, and two cameras sharing an id throw.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using ElveDex.Camera.Alverel;
using ElveDex.Camera.Alverel.CCI;
using Xunit;

namespace ElveDex.Tests.Alverel
{
    public class AlverelTests
    {
        [Fact]
        public void TrackedCamerasAreMatchedByIdAndDuplicateIdsAreRefused()
        {
            // GetUninitializedObject skips every constructor, so all fields of the manager except
            // the one set on the next lines keep their default values.
            var manager = (CameraDeviceManager)FormatterServices.GetUninitializedObject(typeof(CameraDeviceManager));
            var tracked = new ObservableCollection<ToupCam.Instance> { Camera("1", "A"), Camera("2", "B") };
            typeof(CameraDeviceManager).GetField("camerasObservable", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, tracked);

            // Camera "3" is not tracked, so it yields no pair; "2" and "1" match tracked positions
            // 1 and 0 and carry the new names B2 and A2. The pairs come out as (0, A2) then (1,
            // B2), in tracked order, although the input lists "1" last.
            var updated = GetUpdatedCameras(manager, Camera("3", "C"), Camera("2", "B2"), Camera("1", "A2"));

            Assert.Equal(new[] { Tuple.Create(0, "A2"), Tuple.Create(1, "B2") }, updated.Select(x => Tuple.Create(x.Item1, x.Item2.model.name)));
            // Cameras with the same id count as one, so only the unknown one is added.
            Assert.Equal(new[] { "3" }, new[] { Camera("3", "C"), Camera("1", "X") }.Except(tracked, new InstanceEqualityComparer()).Select(x => x.id));
            // Both actual cameras have id "1", so the call fails with a plain Exception carrying
            // exactly this message.
            var error = Assert.Throws<Exception>(() => GetUpdatedCameras(manager, Camera("1", "A"), Camera("1", "A3")));
            Assert.Equal("Found more than one camera instance with the same Id.", error.Message);
        }

        private static ToupCam.Instance Camera(string id, string model)
        {
            return new ToupCam.Instance { id = id, model = new ToupCam.Model { name = model } };
        }

        /// <summary>
        /// ToArray enumerates the result here, so an exception raised during enumeration reaches
        /// Assert.Throws as it is; one thrown inside Invoke itself would arrive wrapped in a
        /// TargetInvocationException, which Assert.Throws&lt;Exception&gt; rejects because it
        /// matches the exact type.
        /// </summary>
        private static Tuple<int, ToupCam.Instance>[] GetUpdatedCameras(CameraDeviceManager manager, params ToupCam.Instance[] actual)
        {
            var method = typeof(CameraDeviceManager).GetMethod("GetUpdatedCameras", BindingFlags.NonPublic | BindingFlags.Instance);
            var result = (IEnumerable<Tuple<int, ToupCam.Instance>>)method.Invoke(manager, new object[] { actual });
            return result.ToArray();
        }
    }
}
