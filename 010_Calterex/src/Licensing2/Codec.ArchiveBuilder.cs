using System.IO;
using System.Runtime.CompilerServices;

namespace Licensing2 {
	internal sealed partial class Codec {
		internal sealed partial class ArchiveBuilder {

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Decompress(byte[] data) {
				MemoryStream input = new MemoryStream();
				WriteBytes(input, data, 0, data.Length);
				Codec codec = new Codec();
				byte[] decoded = (byte[])ApplyStreamTransform(codec, input, true);
				// The decoded bytes are copied into their own stream and rewound to 0, because
				// DeviceInfo reads from the current position.
				MemoryStream buffer = new MemoryStream(decoded.Length);
				SetStreamPosition(buffer, 0L);
				WriteBytes(buffer, decoded, 0, decoded.Length);
				SetStreamPosition(buffer, 0L);
				Codec.DeviceInfo info = new Codec.DeviceInfo((Stream)buffer);
				// The stream is closed right after DeviceInfo is built, so DeviceInfo must have
				// finished reading in its constructor.
				CloseStream(buffer);
				ValidateTrialState(info);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void LoadFile(string path) {
				if (!ResourceLoader.ModuleLoader.UnlockPayload(648)) {
					return;
				}
				FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);
				SetStreamPosition(file, 0L);
				// The whole file is read into memory, and its length sets the buffer size.
				byte[] raw = new byte[GetLength2(file)];
				ReadBytes2(file, raw, 0, raw.Length);
				CloseStream(file);
				byte[] content = raw;
				MemoryStream input = new MemoryStream();
				WriteBytes(input, content, 0, content.Length);
				Codec codec = new Codec();
				byte[] decoded = (byte[])ApplyStreamTransform(codec, input, true);
				MemoryStream buffer = new MemoryStream(decoded.Length);
				SetStreamPosition(buffer, 0L);
				WriteBytes(buffer, decoded, 0, decoded.Length);
				SetStreamPosition(buffer, 0L);
				Codec.DeviceInfo info = new Codec.DeviceInfo((Stream)buffer);
				CloseStream(buffer);
				ValidateTrialState(info);

				// Only non-empty settings are resolved against the file path, so empty values stay
				// empty.
				if (GetLength(Label) > 0) {
					Label = NormalizePath(path, (string)Label);
				}
				if (GetLength(CustomerName) > 0) {
					CustomerName = NormalizePath(path, (string)CustomerName);
				}
				if (GetLength(Footer) > 0) {
					Footer = NormalizePath(path, (string)Footer);
				}
				if (GetLength(HeaderText) > 0) {
					HeaderText = NormalizePath(path, (string)HeaderText);
				}
				if (GetLength(ActivationServer) > 0) {
					ActivationServer = NormalizePath(path, (string)ActivationServer);
				}
				if (GetLength(Prefix) > 0) {
					Prefix = NormalizePath(path, (string)Prefix);
				}
				// An empty Content returns early and keeps its value; it does not become an empty
				// join.
				if (GetLength(Content) <= 0) {
					return;
				}
				string joined = "";
				// Content holds several paths separated by '|'. Each part is resolved against the
				// settings file's location, then joined again with the configured separator. Three
				// parts get two separators; a single part gets none.
				string[] parts = (string[])SplitText(Content, new char[] { '|' });
				for (int index = 0; index < parts.Length; index++) {
					joined = (string)ConcatStrings(joined, NormalizePath(path, parts[index]));
					if (index < parts.Length - 1) {
						joined = (string)ConcatStrings(joined, ResourceLoader.ModuleLoader.DecryptConfigString(55162));
					}
				}
				Content = joined;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Compress(byte[] data) {
				if (ResourceLoader.ModuleLoader.UnlockPayload(652)) {
					return;
				}
				byte[] source = data;
				MemoryStream input = new MemoryStream();
				WriteBytes(input, source, 0, source.Length);
				Codec codec = new Codec();
				byte[] encoded = (byte[])ApplyStreamTransform(codec, input, true);
				MemoryStream buffer = new MemoryStream(encoded.Length);
				SetStreamPosition(buffer, 0L);
				WriteBytes(buffer, encoded, 0, encoded.Length);
				SetStreamPosition(buffer, 0L);
				Codec.DeviceInfo info = new Codec.DeviceInfo((Stream)buffer);
				CloseStream(buffer);
				ValidateTrialState(info);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void ExtractEntries(byte[] data, bool isCompressed, Codec.ArchiveBuilder source) {
				if (!ResourceLoader.ModuleLoader.UnlockPayload(656)) {
					return;
				}
				if (!isCompressed) {
					MemoryStream input = new MemoryStream();
					WriteBytes(input, data, 0, data.Length);
					Codec codec = new Codec();
					byte[] decoded = (byte[])ApplyStreamTransform(codec, input, true);
					MemoryStream buffer = new MemoryStream(decoded.Length);
					SetStreamPosition(buffer, 0L);
					WriteBytes(buffer, decoded, 0, decoded.Length);
					SetStreamPosition(buffer, 0L);
					Codec.DeviceInfo info = new Codec.DeviceInfo((Stream)buffer);
					CloseStream(buffer);
					LoadLicense(info);
					// The flag is set only after LoadLicense returns, so a throw inside it leaves
					// the previous value.
					IsCompressed2 = isCompressed;
					return;
				}

				MemoryStream packed = new MemoryStream();
				WriteBytes(packed, data, 0, data.Length);
				Codec unpacker = new Codec();
				byte[] unpacked = (byte[])ApplyStreamTransform(unpacker, packed, true);
				MemoryStream stream = new MemoryStream(unpacked.Length);
				SetStreamPosition(stream, 0L);
				WriteBytes(stream, unpacked, 0, unpacked.Length);
				SetStreamPosition(stream, 0L);
				Codec.DeviceInfo envelope = new Codec.DeviceInfo((Stream)stream);
				CloseStream(stream);

				// The unpacked envelope is text. Its named section yields two base64 children: the
				// signed payload and its signature. A missing section or child fails here before
				// any cipher is touched.
				Codec.LicenseState state = (Codec.LicenseState)GetConfigSection(ReadContentText(envelope), ResourceLoader.ModuleLoader.DecryptConfigString(55168));
				byte[] payload = (byte[])DecodeBase64(GetNodeChild(state, ResourceLoader.ModuleLoader.DecryptConfigString(55216)));
				byte[] signature = (byte[])DecodeBase64(GetNodeChild(state, ResourceLoader.ModuleLoader.DecryptConfigString(55246)));

				// The payload is trusted only when the signature matches under the caller's
				// cipher. It is then parsed again through the uncompressed branch, so nesting goes
				// one level deep and IsCompressed2 ends up true.
				if (MatchesKey(UnwrapCipher(source.ActiveCipher), payload, signature)) {
					ExtractEntries(payload, false, source);
				} else {
					// On a signature mismatch, the existing cipher is cleared when present and
					// replaced with a fresh context. The payload is never loaded.
					if (ActiveCipher != null && UnwrapCipher(ActiveCipher) != null) {
						ClearCipher(UnwrapCipher(ActiveCipher));
					}
					ActiveCipher = new Codec.CipherContext();
				}
				IsCompressed2 = isCompressed;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Codec.DeviceInfo CreateWrapper(byte[] data) {
				MemoryStream input = new MemoryStream();
				WriteBytes(input, data, 0, data.Length);
				Codec codec = new Codec();
				byte[] decoded = (byte[])ApplyStreamTransform(codec, input, true);
				MemoryStream buffer = new MemoryStream(decoded.Length);
				SetStreamPosition(buffer, 0L);
				WriteBytes(buffer, decoded, 0, decoded.Length);
				SetStreamPosition(buffer, 0L);
				// Here the buffer stays open, because the returned DeviceInfo still reads from it;
				// the caller owns it.
				Codec.DeviceInfo info = new Codec.DeviceInfo((Stream)buffer);
				return info;
			}
		}
	}
}
