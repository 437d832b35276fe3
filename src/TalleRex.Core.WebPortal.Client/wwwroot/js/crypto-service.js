// Module of CryptoServiceWebWorker (TalleRex.Core.WebPortal.Components.Common): encrypts a file's body with a password
// before it is kept in the browser's database, and decrypts it again for upload or download, with the browser's Web
// Crypto. The key is derived from the password with PBKDF2 (SHA-256) over a random salt; the data is sealed with
// AES-GCM under a random nonce. The result is salt (16 bytes), nonce (12 bytes), then the sealed data with its tag.

const SALT_LENGTH = 16;
const IV_LENGTH = 12;
const ITERATIONS = 100000;

async function deriveKey(password, salt) {
    const material = await crypto.subtle.importKey("raw", new TextEncoder().encode(password), "PBKDF2", false, ["deriveKey"]);
    return crypto.subtle.deriveKey({ name: "PBKDF2", salt, iterations: ITERATIONS, hash: "SHA-256" },
        material, { name: "AES-GCM", length: 256 }, false, ["encrypt", "decrypt"]);
}

// encryptData(data, password): data is the file's bytes (a Uint8Array from .NET's byte[]); gives the encrypted bytes.
export async function encryptData(data, password) {
    const salt = crypto.getRandomValues(new Uint8Array(SALT_LENGTH));
    const iv = crypto.getRandomValues(new Uint8Array(IV_LENGTH));
    const key = await deriveKey(password, salt);
    const sealed = new Uint8Array(await crypto.subtle.encrypt({ name: "AES-GCM", iv }, key, data));
    const result = new Uint8Array(SALT_LENGTH + IV_LENGTH + sealed.length);
    result.set(salt, 0);
    result.set(iv, SALT_LENGTH);
    result.set(sealed, SALT_LENGTH + IV_LENGTH);
    return result;
}

// decryptData(encrypted, password): the bytes that encryptData gave; a wrong password or altered data throws.
export async function decryptData(encrypted, password) {
    const bytes = encrypted instanceof Uint8Array ? encrypted : new Uint8Array(encrypted);
    if (bytes.length < SALT_LENGTH + IV_LENGTH)
        throw new Error("The encrypted data is too short.");
    const key = await deriveKey(password, bytes.slice(0, SALT_LENGTH));
    try {
        return new Uint8Array(await crypto.subtle.decrypt({ name: "AES-GCM", iv: bytes.slice(SALT_LENGTH, SALT_LENGTH + IV_LENGTH) },
            key, bytes.slice(SALT_LENGTH + IV_LENGTH)));
    } catch {
        throw new Error("The data cannot be decrypted with this password.");
    }
}
