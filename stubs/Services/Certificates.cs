// Stand-in for the district web services: the certificates the stand-in shows for the hosts it
// answers, made at run time for each host and signed by the stand-in's own CA (ca/ca.pem, ca/ca.key),
// which the app trusts through SSL_CERT_FILE.
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Services
{
    public class Certificates
    {
        readonly X509Certificate2 _ca;
        readonly ConcurrentDictionary<string, X509Certificate2> _leaves = new ConcurrentDictionary<string, X509Certificate2>(StringComparer.OrdinalIgnoreCase);

        public Certificates(string caDirectory)
        {
            _ca = X509Certificate2.CreateFromPemFile(System.IO.Path.Combine(caDirectory, "ca.pem"), System.IO.Path.Combine(caDirectory, "ca.key"));
        }

        public X509Certificate2 Authority => _ca;

        /// <summary>The certificate for a host (made once, then kept).</summary>
        public X509Certificate2 For(string host) => _leaves.GetOrAdd(host, Make);

        X509Certificate2 Make(string host)
        {
            using (var key = ECDsa.Create(ECCurve.NamedCurves.nistP256))
            {
                var request = new CertificateRequest("CN=" + host, key, HashAlgorithmName.SHA256);
                var names = new SubjectAlternativeNameBuilder();
                if (IPAddress.TryParse(host, out var ip)) names.AddIpAddress(ip); else names.AddDnsName(host);
                request.CertificateExtensions.Add(names.Build());
                request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
                request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature, true));
                request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
                request.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(request.PublicKey, false));
                request.CertificateExtensions.Add(X509AuthorityKeyIdentifierExtension.CreateFromCertificate(_ca, true, false));
                var notBefore = DateTimeOffset.UtcNow.AddDays(-1);
                var notAfter = DateTimeOffset.UtcNow.AddDays(365) < _ca.NotAfter ? DateTimeOffset.UtcNow.AddDays(365) : new DateTimeOffset(_ca.NotAfter);
                var serial = new byte[12];
                RandomNumberGenerator.Fill(serial);
                serial[0] &= 0x7f;
                var signer = X509SignatureGenerator.CreateForRSA(_ca.GetRSAPrivateKey(), RSASignaturePadding.Pkcs1);
                using (var leaf = request.Create(_ca.SubjectName, signer, notBefore, notAfter, serial))
                using (var withKey = leaf.CopyWithPrivateKey(key))
                    return X509CertificateLoader.LoadPkcs12(withKey.Export(X509ContentType.Pfx), null);
            }
        }
    }
}
