-- Creates the MariaDB/MySQL database and user that the tests use (see App.config); run as the server's root.
CREATE DATABASE IF NOT EXISTS firestarter_test;
CREATE USER IF NOT EXISTS 'firestarter'@'localhost' IDENTIFIED BY 'fs-test-pw';
CREATE USER IF NOT EXISTS 'firestarter'@'127.0.0.1' IDENTIFIED BY 'fs-test-pw';
GRANT ALL ON firestarter_test.* TO 'firestarter'@'localhost';
GRANT ALL ON firestarter_test.* TO 'firestarter'@'127.0.0.1';
