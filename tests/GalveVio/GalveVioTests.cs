/*
 * Exercises the copy-and-verify engine end to end, each test on its own temporary folder. Source
 * writes a fixed pseudo-random tree and wraps it in a root node, Bundle attaches the two
 * destinations and wraps the root, and Replicator sends its checksum XML into the same folder.
 * Tests then replicate the structure, copy and verify, in that order and mostly through RunAll,
 * sometimes altering copies between copying and verifying or cancelling from a PropertyChanged
 * handler. They assert statuses, checksums and counters per leaf and per destination. Dispose
 * removes the whole folder afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using GalveVio;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The copy-and-verify engine on a temporary tree: src holds a.txt, b.bin (several
    /// chunks), sub/c.txt and a DPX folder with three frames and notes.txt; d1 and d2 are the
    /// destinations.
    /// </summary>
    public class GalveVioTests : IDisposable
    {
        /// <summary>
        /// A new Guid per instance gives each test its own tree, since xUnit builds a fresh
        /// instance for every test case.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "gv" + Guid.NewGuid().ToString("N"));
        string Src { get { return Path.Combine(dir, "src"); } }
        string D1 { get { return Path.Combine(dir, "d1"); } }
        string D2 { get { return Path.Combine(dir, "d2"); } }

        public void Dispose()
        {
            // Recursive, so src, d1, d2 and the xml folder all go in one call.
            Directory.Delete(dir, true);
        }

        GalveVioNode Source(VerificationType type, string frames = "Reel")
        {
            // Seed 1 makes every run write the same bytes, so hashes and failures reproduce; the
            // one Random is shared by all writes, so the order of the calls below fixes each
            // file's content.
            Random random = new Random(1);
            Action<string, int> write = (path, size) =>
            {
                byte[] bytes = new byte[size];
                random.NextBytes(bytes);
                // The parent folder is created first because sub and the frames folder do not
                // exist yet.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, bytes);
            };
            write(Path.Combine(Src, "a.txt"), 10);
            write(Path.Combine(Src, "b.bin"), 200000);
            write(Path.Combine(Src, "sub", "c.txt"), 3000);
            // notes.txt sits in the frames folder but is no frame;
            // BuildsTreeWithRawVolumeAndDestinations expects it as an ordinary leaf beside the raw
            // volume.
            write(Path.Combine(Src, frames, "notes.txt"), 5);
            // Frame names are frames + "_000000" + i, e.g. Reel_0000001.dpx to Reel_0000003.dpx;
            // for "Reel (1+" the regex characters reach every frame name as well.
            for (int i = 1; i <= 3; i++)
                write(Path.Combine(Src, frames, frames + "_000000" + i + ".dpx"), 1000);
            return new GalveVioNode(Src, true, false, type);
        }

        GalveVioBundle Bundle(GalveVioNode root)
        {
            // Order matters: D1 becomes DestinationList[0] and D2 DestinationList[1], and several
            // tests index into that list.
            root.AddDestination(D1);
            root.AddDestination(D2);
            return new GalveVioBundle(root);
        }

        ELBEROFileReplicator Replicator()
        {
            ELBEROFileReplicator replicator = new ELBEROFileReplicator();
            // The checksum XML lands under dir, so Dispose removes it with the rest.
            replicator.rawChecksumXMLFolder = Path.Combine(dir, "xml");
            return replicator;
        }

        /// <summary>A hang fails the test instead of hanging the run.</summary>
        static void Within(Action run)
        {
            // On timeout Wait returns false and the assertion fails, but the task itself is left
            // running.
            Assert.True(Task.Run(run).Wait(TimeSpan.FromSeconds(30)), "the engine hung");
        }

        /// <summary>Copies, then lets change alter the copies, then verifies.</summary>
        static void RunAll(ELBEROFileReplicator replicator, GalveVioBundle bundle, Action change = null)
        {
            Within(() =>
            {
                // The structure must exist before copying; change runs after copying, so
                // verification sees the altered copies.
                replicator.ReplicateBundleStructure(bundle);
                replicator.ReplicateBundle(bundle);
                change?.Invoke();
                replicator.VerifyBundle(bundle);
            });
        }

        static GalveVioNode Leaf(GalveVioNode root, string name)
        {
            // Single throws when no leaf or several leaves carry the name, so names used here must
            // be unique; the raw volume leaf takes its folder's name, e.g. "Reel".
            return root.AllLeaves().Single(n => n.NodeName == name);
        }

        static string Expected(VerificationType type, string path)
        {
            byte[] data = File.ReadAllBytes(path);
            // Only MD5, SHA256 and SHA512 pick a hash; any other type leaves hash null.
            HashAlgorithm hash = type == VerificationType.MD5 ? MD5.Create() : type == VerificationType.SHA256 ? (HashAlgorithm)SHA256.Create() : type == VerificationType.SHA512 ? SHA512.Create() : null;
            if (hash != null)
                return BitConverter.ToString(hash.ComputeHash(data)).Replace("-", "").ToLowerInvariant();
            // Hashes come out as lowercase hex without dashes; FILE_SIZE gives e.g. "10 Bytes" for
            // a.txt, and every other type gives "".
            return type == VerificationType.FILE_SIZE ? data.Length + " Bytes" : "";
        }

        [Theory]
        [InlineData("Reel")]
        [InlineData("Reel (1+")] // regex characters in the folder name
        public void BuildsTreeWithRawVolumeAndDestinations(string frames)
        {
            GalveVioNode root = Source(VerificationType.MD5, frames);
            GalveVioBundle bundle = Bundle(root);

            // The frames folder is expected to hold exactly one raw volume child standing for its
            // .dpx files.
            GalveVioNode folder = root.AllNonLeaves().Single(n => n.NodeName == frames);
            ELBERORawVolumeNode raw = (ELBERORawVolumeNode)folder.Children.Single(n => n is ELBERORawVolumeNode);
            // Frame numbers 0000001 to 0000003 give start 1, end 3 and count 3.
            Assert.Equal(new[] { 1, 3, 3 }, new[] { raw.StartFileNumber, raw.EndFileNumber, raw.FileCount });
            // Five leaves: four plain files plus the raw volume named after the folder; the three
            // frames are not leaves of their own.
            Assert.Equal(new[] { "a.txt", "b.bin", "c.txt", "notes.txt", frames }.OrderBy(n => n), root.AllLeaves().Select(n => n.NodeName).OrderBy(n => n));
            // Every descendant, folders included, carries both destinations.
            Assert.All(root.AllDescendants(), n => Assert.Equal(2, n.DestinationCount));
            // Backslashes are normalized before comparing; the copy keeps the source folder name,
            // so c.txt goes to D2/src/sub/c.txt.
            Assert.Equal(Path.Combine(D2, "src", "sub", "c.txt"), Leaf(root, "c.txt").DestinationList[1].FullPath.Replace('\\', '/'));
            // A bundle built from one root counts one node.
            Assert.Equal(1, bundle.NodeCount);
        }

        [Fact]
        public void FolderSizesCountRawVolumeBytes()
        {
            // 10 + 200000 + 3000 + 5 + 3000 = 216015, so the frames count toward the total through
            // the raw volume.
            Assert.Equal(10UL + 200000 + 3000 + 5 + 3 * 1000, Source(VerificationType.MD5).TotalSize);
        }

        [Theory]
        [InlineData(VerificationType.MD5)]
        [InlineData(VerificationType.SHA256)]
        [InlineData(VerificationType.SHA512)]
        [InlineData(VerificationType.FILE_SIZE)]
        [InlineData(VerificationType.NONE)]
        public void CopiesAndVerifiesToTwoDestinations(VerificationType type)
        {
            GalveVioNode root = Source(type);
            RunAll(Replicator(), Bundle(root));

            // Every source file, frames included, must match byte for byte under destination/src
            // in both destinations.
            foreach (string destination in new[] { D1, D2 })
                foreach (string file in Directory.GetFiles(Src, "*", SearchOption.AllDirectories))
                    Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(destination + "/src" + file.Substring(Src.Length)));
            // The raw volume is left out here because its checksums are per frame and are read
            // back from the XML below.
            foreach (GalveVioNode leaf in root.AllLeaves().Where(n => !(n is ELBERORawVolumeNode)))
            {
                Assert.Equal(ReplicationStatus.FILE_VERIFIED, leaf.StatusValue);
                // A null source checksum counts as "", which matches Expected for types without a
                // hash or size.
                Assert.Equal(Expected(type, leaf.FullPath), leaf.SourceChecksumValue ?? "");
                Assert.All(leaf.DestinationList, d => Assert.Equal(leaf.SourceChecksumValue, d.ChecksumValue));
            }
            Assert.Equal(ReplicationStatus.FILE_VERIFIED, root.StatusValue);
            ELBERORawVolumeNode raw = (ELBERORawVolumeNode)root.AllLeaves().Single(n => n is ELBERORawVolumeNode);
            Assert.Equal(ReplicationStatus.FILE_VERIFIED, raw.StatusValue);
            Assert.All(raw.DestinationList, d => Assert.Equal(ReplicationStatus.FILE_VERIFIED, d.StatusValue));
            // Each destination of the raw volume reports as many bytes copied as the volume's
            // total, 3000.
            Assert.All(raw.DestinationList, d => Assert.Equal(raw.TotalSize, d.BytesCopied));
            // The frames' statuses and checksums come back from the XML file recorded in
            // ChecksumFileLocation.
            List<GalveVioNode> frames = ELBERORawVolumeNode.ActualRawNodesFromXML(raw.ChecksumFileLocation);
            Assert.Equal(3, frames.Count);
            Assert.All(frames, n =>
            {
                Assert.Equal(ReplicationStatus.FILE_VERIFIED, n.StatusValue);
                Assert.Equal(Expected(type, n.FullPath), n.SourceChecksumValue);
                Assert.All(n.DestinationList, d => Assert.Equal(n.SourceChecksumValue, d.ChecksumValue));
            });
        }

        [Fact]
        public void PauseHoldsTheOffloadUntilResume()
        {
            GalveVioNode root = Source(VerificationType.MD5);
            GalveVioBundle bundle = Bundle(root);
            ELBEROFileReplicator replicator = Replicator();
            // Paused before anything starts, so the run below must block at once.
            replicator.Pause();
            Task run = Task.Run(() =>
            {
                replicator.ReplicateBundleStructure(bundle);
                replicator.ReplicateBundle(bundle);
                replicator.VerifyBundle(bundle);
            });
            // After 500 ms the run is still going and D1 does not exist yet, so even the structure
            // step waits on the pause.
            Assert.False(run.Wait(500));
            Assert.False(Directory.Exists(D1));
            replicator.Resume();
            // Resume lets the same run finish within 30 seconds.
            Assert.True(run.Wait(TimeSpan.FromSeconds(30)));
            Assert.All(root.AllLeaves(), n => Assert.Equal(ReplicationStatus.FILE_VERIFIED, n.StatusValue));
        }

        [Theory]
        [InlineData(ELBEROFileSystemCopyNode.StatusValuePropertyName)] // as the first file starts, before its first chunk
        [InlineData(ELBEROFileSystemCopyNode.BytesCopiedPropertyName)] // after the first chunk
        public void CancelEndsCanceled(string cancelOn)
        {
            GalveVioNode root = Source(VerificationType.MD5);
            GalveVioBundle bundle = Bundle(root);
            // The handler runs on the engine's thread in the middle of the copy; setting the
            // bundle's status to CANCELED is how a cancel is asked for.
            root.PropertyChanged += (sender, e) =>
            {
                // Requiring the root to be FILE_COPYING keeps events raised before copying starts
                // from cancelling.
                if (e.PropertyName == cancelOn && root.StatusValue == ReplicationStatus.FILE_COPYING)
                    bundle.StatusValue = ReplicationStatus.CANCELED;
            };
            RunAll(Replicator(), bundle);

            Assert.Equal(ReplicationStatus.CANCELED, bundle.StatusValue);
            // Every leaf ends CANCELED, including those never started.
            Assert.All(root.AllLeaves(), n => Assert.Equal(ReplicationStatus.CANCELED, n.StatusValue));
            // Counts source files whose D1 copy exists with identical bytes and allows at most
            // one, since the cancel comes during the first file's copy.
            Assert.True(Directory.GetFiles(Src, "*", SearchOption.AllDirectories).Count(f => File.Exists(D1 + "/src" + f.Substring(Src.Length)) && File.ReadAllBytes(D1 + "/src" + f.Substring(Src.Length)).SequenceEqual(File.ReadAllBytes(f))) <= 1);
        }

        /// <summary>
        /// With no overwrite the D1 copy of a.txt fails and the bundle ends FILE_ERROR, or CANCELED
        /// when CancelOnFailure is set; with overwrite the copy verifies and the bundle is expected
        /// at FILE_VERIFYING.
        /// </summary>
        [Theory]
        [InlineData(false, false, ReplicationStatus.FILE_ERROR, ReplicationStatus.FILE_ERROR)]
        [InlineData(false, true, ReplicationStatus.FILE_ERROR, ReplicationStatus.CANCELED)]
        [InlineData(true, false, ReplicationStatus.FILE_VERIFIED, ReplicationStatus.FILE_VERIFYING)]
        public void ExistingDestinationFileFollowsOverwriteRule(bool overwrite, bool cancelOnFailure, ReplicationStatus destinationStatus, ReplicationStatus bundleStatus)
        {
            GalveVioNode root = Source(VerificationType.MD5);
            GalveVioBundle bundle = Bundle(root);
            // An a.txt holding "old" already sits at D1 before the run.
            Directory.CreateDirectory(Path.Combine(D1, "src"));
            File.WriteAllText(Path.Combine(D1, "src", "a.txt"), "old");
            ELBEROFileReplicator replicator = Replicator();
            replicator.CanOverwriteFiles = overwrite;
            replicator.CancelOnFailure = cancelOnFailure;
            RunAll(replicator, bundle);

            GalveVioNode a = Leaf(root, "a.txt");
            Assert.Equal(destinationStatus, a.DestinationList[0].StatusValue);
            // The old content is replaced only when overwriting is allowed.
            Assert.Equal(overwrite, File.ReadAllText(Path.Combine(D1, "src", "a.txt")) != "old");
            Assert.Equal(bundleStatus, bundle.StatusValue);
        }

        [Fact]
        public void RemovedSourceFailsThatFile()
        {
            GalveVioNode root = Source(VerificationType.MD5);
            GalveVioBundle bundle = Bundle(root);
            // c.txt goes after its node was built, so the tree still lists a file that can no
            // longer be read.
            File.Delete(Path.Combine(Src, "sub", "c.txt"));
            RunAll(Replicator(), bundle);

            GalveVioNode c = Leaf(root, "c.txt");
            Assert.Equal(ReplicationStatus.FILE_ERROR, c.StatusValue);
            Assert.All(c.DestinationList, d => Assert.Equal(ReplicationStatus.FILE_ERROR, d.StatusValue));
            // The failure stays with c.txt: other files still verify, while the bundle reports
            // FILE_ERROR.
            Assert.Equal(ReplicationStatus.FILE_VERIFIED, Leaf(root, "b.bin").StatusValue);
            Assert.Equal(ReplicationStatus.FILE_ERROR, bundle.StatusValue);
        }

        [Theory]
        [InlineData("Reel", "Reel/Reel_0000002.dpx", false)] // a frame: the size check throws
        [InlineData("b.bin", "b.bin", true)] // size already read: the verifier's worker meets it
        public void MissingCopyFailsVerify(string name, string copy, bool sizeRead)
        {
            GalveVioNode root = Source(VerificationType.MD5);
            GalveVioBundle bundle = Bundle(root);
            ELBEROFileReplicator replicator = Replicator();
            Within(() =>
            {
                // Only copies here; verification runs separately after a copy is deleted.
                replicator.ReplicateBundleStructure(bundle);
                replicator.ReplicateBundle(bundle);
            });
            GalveVioNode leaf = Leaf(root, name);
            // For b.bin the destination size must already equal the source size after copying, so
            // the missing copy is found by the verifier's worker and not by the size check.
            if (sizeRead)
                Assert.Equal(leaf.FileSize, leaf.DestinationList[0].FileSize);
            File.Delete(Path.Combine(D1, "src", copy));
            Within(() => replicator.VerifyBundle(bundle));

            Assert.Equal(ReplicationStatus.FILE_ERROR, leaf.StatusValue);
            // Only the D1 copy was deleted, so D1 fails while D2 still verifies.
            Assert.Equal(new[] { ReplicationStatus.FILE_ERROR, ReplicationStatus.FILE_VERIFIED }, leaf.DestinationList.Select(d => d.StatusValue).ToArray());
            Assert.Equal(ReplicationStatus.FILE_ERROR, bundle.StatusValue);
        }

        [Fact]
        public void SplitTreeInOrderAtNodeGivesTwoCopies()
        {
            GalveVioNode root = Source(VerificationType.MD5);
            Bundle(root);
            // Leaves in order, empty folders included; splitting at leaves[2] puts the first two
            // on the left and the rest on the right.
            List<GalveVioNode> leaves = root.AllLeavesWithEmptyDirectory();
            GalveVioSplitNode split = GalveVioNode.SplitTreeInOrderAtNode(root, leaves[2]);

            Assert.Equal(leaves.Take(2).Select(n => n.FullPath), split.LeftNode.AllLeavesWithEmptyDirectory().Select(n => n.FullPath));
            Assert.Equal(leaves.Skip(2).Select(n => n.FullPath), split.RightNode.AllLeavesWithEmptyDirectory().Select(n => n.FullPath));
            // The split keeps every byte: the left and right totals add up to the root's.
            Assert.Equal(root.TotalSize, split.LeftNode.TotalSize + split.RightNode.TotalSize);
            // The original tree is left unchanged by the split.
            Assert.Equal(leaves, root.AllLeavesWithEmptyDirectory());
            // The right side is built from new nodes, sharing none with the original tree.
            Assert.Empty(split.RightNode.AllDescendants().Intersect(root.AllDescendants()));

            GalveVioBundle right = new GalveVioBundle(split.RightNode);
            RunAll(Replicator(), right);
            Assert.All(split.RightNode.AllLeaves(), n => Assert.Equal(ReplicationStatus.FILE_VERIFIED, n.StatusValue));
            // Running the right copy leaves the original leaves untouched in IN_QUEUE.
            Assert.All(leaves, n => Assert.Equal(ReplicationStatus.IN_QUEUE, n.StatusValue));
            // The first leaf belongs to the left side, so nothing was written for it.
            Assert.False(File.Exists(leaves[0].DestinationList[0].FullPath));
        }

        [Fact]
        public void CancelInRawVolumeWritesNoMoreFrames()
        {
            GalveVioNode root = Source(VerificationType.MD5);
            GalveVioBundle bundle = Bundle(root);
            ELBEROFileReplicator replicator = Replicator();
            root.PropertyChanged += (sender, e) =>
            {
                // Cancels at the first progress event while the replicator is working on the raw
                // volume.
                if (e.PropertyName == ELBEROFileSystemCopyNode.BytesCopiedPropertyName && replicator.CurrentNode is ELBERORawVolumeNode)
                    bundle.StatusValue = ReplicationStatus.CANCELED;
            };
            RunAll(replicator, bundle);

            ELBERORawVolumeNode raw = (ELBERORawVolumeNode)Leaf(root, "Reel");
            Assert.Equal(ReplicationStatus.CANCELED, raw.StatusValue);
            // No second frame reaches either destination after the cancel.
            Assert.All(new[] { D1, D2 }, d => Assert.False(File.Exists(Path.Combine(d, "src", "Reel", "Reel_0000002.dpx"))));
            // A cancelled raw volume records no checksum XML location.
            Assert.Equal("", raw.ChecksumFileLocation);
        }

        [Fact]
        public void CrcComparesSizesOnly()
        {
            GalveVioNode root = Source(VerificationType.CRC);
            GalveVioBundle bundle = Bundle(root);
            // Overwrites the 10-byte D1 copy of a.txt with 9 zero bytes after copying; CRC is
            // expected to catch it by the size difference alone.
            RunAll(Replicator(), bundle, () => File.WriteAllBytes(Path.Combine(D1, "src", "a.txt"), new byte[9]));

            Assert.Equal(new[] { ReplicationStatus.FILE_ERROR, ReplicationStatus.FILE_VERIFIED }, Leaf(root, "a.txt").DestinationList.Select(d => d.StatusValue).ToArray());
            Assert.Equal(ReplicationStatus.FILE_VERIFIED, Leaf(root, "Reel").StatusValue);
        }

        [Theory]
        [InlineData(1000)]
        [InlineData(10)] // cut short: the copy keeps no checksum in the XML
        public void DamagedFrameReadsBackAsError(int size)
        {
            GalveVioNode root = Source(VerificationType.MD5);
            // At 1000 bytes the damaged frame keeps its size, so only the MD5 reveals it; at 10
            // bytes the size differs as well.
            RunAll(Replicator(), Bundle(root), () => File.WriteAllBytes(Path.Combine(D1, "src", "Reel", "Reel_0000002.dpx"), new byte[size]));

            List<GalveVioNode> frames = ELBERORawVolumeNode.ActualRawNodesFromXML(((ELBERORawVolumeNode)Leaf(root, "Reel")).ChecksumFileLocation);
            // Only frame 2, the one overwritten in D1, reads back as an error.
            Assert.Equal(new[] { ReplicationStatus.FILE_VERIFIED, ReplicationStatus.FILE_ERROR, ReplicationStatus.FILE_VERIFIED }, frames.Select(n => n.StatusValue).ToArray());
        }

        [Fact]
        public void ChecksumXmlReportsItWasWritten()
        {
            ELBERORawVolumeNode raw = (ELBERORawVolumeNode)Leaf(Source(VerificationType.MD5), "Reel");
            // Writing the checksum XML reports success even for a volume that was never copied.
            Assert.True(raw.checksumsToXML(raw.ActualRawNodes(), Path.Combine(dir, "xml"), true));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)] // each verified first, then found partly verified
        public void PartlyVerifiedChildrenCountOnce(bool verifiedFirst)
        {
            GalveVioNode root = Source(VerificationType.MD5);
            foreach (GalveVioNode leaf in root.AllLeaves())
            {
                if (verifiedFirst)
                    leaf.StatusValue = ReplicationStatus.FILE_VERIFIED;
                // With verifiedFirst each leaf moves from FILE_VERIFIED to PARTIAL_VERIFY, which
                // must not be counted twice.
                leaf.StatusValue = ReplicationStatus.PARTIAL_VERIFY;
            }

            // Root children are a.txt, b.bin, sub and the frames folder (4); leaves are those
            // files, c.txt and the raw volume less the folders, giving 5; partly verified ones
            // count toward both.
            Assert.Equal(new[] { 4, 5 }, new[] { root.NumberOfChildrenVerified, root.NumberOfLeavesVerified });
            Assert.Equal(ReplicationStatus.PARTIAL_VERIFY, root.StatusValue);
        }

        [Theory]
        [InlineData(VerificationType.MD5)]
        [InlineData(VerificationType.NONE)]
        public void CountsEachLeafOnce(VerificationType type)
        {
            GalveVioNode root = Source(type);
            List<bool> verifiedWithAllLeaves = new List<bool>();
            root.PropertyChanged += (sender, e) =>
            {
                // Records, at each root status change to FILE_VERIFIED, whether every leaf was
                // verified by then.
                if (e.PropertyName == ELBEROFileSystemCopyNode.StatusValuePropertyName && root.StatusValue == ReplicationStatus.FILE_VERIFIED)
                    verifiedWithAllLeaves.Add(root.AllLeaves().All(n => n.StatusValue == ReplicationStatus.FILE_VERIFIED));
            };
            RunAll(Replicator(), Bundle(root));

            // Five leaves and four root children, each copied and verified exactly once.
            Assert.Equal(new[] { 5, 5, 4, 4 }, new[] { root.NumberOfLeavesCopied, root.NumberOfLeavesVerified, root.NumberOfChildrenCopied, root.NumberOfChildrenVerified });
            // The root reached FILE_VERIFIED exactly once, and only after all its leaves.
            Assert.Equal(new[] { true }, verifiedWithAllLeaves);
        }

        [Fact]
        public void FailedDestinationLeavesTheOthersVerified()
        {
            GalveVioNode root = Source(VerificationType.MD5);
            GalveVioBundle bundle = Bundle(root);
            // A folder in place of the destination file makes writing the D1 copy of a.txt fail.
            Directory.CreateDirectory(Path.Combine(D1, "src", "a.txt")); // the copy cannot be written
            RunAll(Replicator(), bundle);

            Assert.Equal(new[] { ReplicationStatus.FILE_ERROR, ReplicationStatus.FILE_VERIFIED }, Leaf(root, "a.txt").DestinationList.Select(d => d.StatusValue).ToArray());
        }

        [Fact]
        public void SplitCopiesHearNoneOfTheOriginalsListeners()
        {
            GalveVioNode root = Source(VerificationType.MD5);
            int heard = 0;
            root.PropertyChanged += (sender, e) => heard++;
            // Changing the split copy's status must reach none of the handlers attached to the
            // original root.
            GalveVioNode.SplitTreeInOrderAtNode(root, root.AllLeavesWithEmptyDirectory()[2]).RightNode.StatusValue = ReplicationStatus.CANCELED;

            Assert.Equal(0, heard);
        }

        [Fact]
        public void SafeFileHandlingAndProgress()
        {
            GalveVioNode root = Source(VerificationType.MD5);
            // An existing file opens as a stream of its 10 bytes.
            using (FileStream stream = ELBEROSafeFileHandling.fileStreamForPath(Path.Combine(Src, "a.txt"), FileMode.Open, FileAccess.Read))
                Assert.Equal(10, stream.Length);
            // A missing file gives null instead of throwing.
            Assert.Null(ELBEROSafeFileHandling.fileStreamForPath(Path.Combine(Src, "none.txt"), FileMode.Open, FileAccess.Read));

            GalveVioBundle bundle = Bundle(root);
            RunAll(Replicator(), bundle);
            // After a full run, bytes copied equal the total size, 216015.
            Assert.Equal(root.TotalSize, root.BytesCopied);
            GalveVioNode sub = root.AllNonLeaves().Single(n => n.NodeName == "sub");
            // sub holds one leaf, c.txt, copied and verified once.
            Assert.Equal(new[] { 1, 1 }, new[] { sub.NumberOfLeavesCopied, sub.NumberOfLeavesVerified });
            Assert.Equal("Verified", root.OffloadStatusDescription);
            // After a full run the root is described as Verified while the bundle's own status is
            // described as Verifying.
            Assert.Equal("Verifying", ELBEROFileSystemCopyNode.StatusDescription(bundle.StatusValue));
        }
    }
}
